/*
 * Wraps a DistributorProductGetAllQuery in one property that carries no Required attribute.
 */
namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetAllSummariesQuery
    {
        public DistributorProductGetAllQuery Query { get; set; }
    }
}
