/*
 * Wraps a filter query to request only metric ids, gathered across every page.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Queries
{
    public class AccountMetricGetAllIdsQuery
    {
        public AccountMetricGetAllQuery Query { get; set; }
    }
}
