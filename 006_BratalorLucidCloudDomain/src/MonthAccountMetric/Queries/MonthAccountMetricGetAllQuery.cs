/*
 * Asks for every month account metric under one MonthId, a page at a time. PageParameters carries
 * the continuation token and the page size.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries
{
    [Identifier("MonthAccountMetrics")]
    public class MonthAccountMetricGetAllQuery
    {
        [Required]
        public string MonthId { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}
