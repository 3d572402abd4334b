/*
 * Payload for changing an existing record's totals. The update handler fills TotalMetrics from the
 * aggregator before passing it on.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;


namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricChangeRequest : IAccountMetricRequest
    {
        [Required]
        public MonthMetricModel TotalMetrics { get; set; }
    }
}
