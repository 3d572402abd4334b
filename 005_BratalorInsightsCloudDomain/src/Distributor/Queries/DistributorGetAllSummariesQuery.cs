/*
 * Wraps a DistributorGetAllQuery so summaries reuse the same listing options.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    public class DistributorGetAllSummariesQuery
    {
        public DistributorGetAllQuery Query { get; set; }
    }
}
