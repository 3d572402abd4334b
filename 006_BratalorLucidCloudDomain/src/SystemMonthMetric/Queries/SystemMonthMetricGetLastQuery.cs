/*
 * Asks for the first record of a descending list, optionally limited by BeforeMonthId.
 */
namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries
{
    public class SystemMonthMetricGetLastQuery
    {
        public string BeforeMonthId { get; set; }
    }
}
