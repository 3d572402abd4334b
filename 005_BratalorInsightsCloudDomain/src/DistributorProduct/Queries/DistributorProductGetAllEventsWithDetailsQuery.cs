/*
 * Wraps an events query in one property marked Required, so data-annotation validation rejects a
 * missing inner query.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetAllEventsWithDetailsQuery
    {
        [Required]
        public DistributorProductGetAllEventsQuery Query { get; set; }
    }
}
