/*
 * Wraps a full list query, so summaries share all of its filters.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetAllSummariesQuery
    {
        public VirtualItemGetAllQuery Query { get; set; }
    }
}
