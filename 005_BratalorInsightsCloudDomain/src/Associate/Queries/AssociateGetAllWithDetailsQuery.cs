/*
 * Wraps an AssociateGetAllQuery as one nested property holding its filters and paging.
 */
namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetAllWithDetailsQuery
    {
        public AssociateGetAllQuery Query { get; set; }
    }
}
