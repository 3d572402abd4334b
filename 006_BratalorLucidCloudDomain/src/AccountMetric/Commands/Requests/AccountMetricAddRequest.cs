/*
 * Payload for creating an account-metric record. TotalMetrics is marked Required and is its only
 * property, so the new aggregate gets nothing else from the request.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricAddRequest : IAccountMetricRequest
    {
        [Required]
        public MonthMetricModel TotalMetrics { get; set; }
    }
}
