/*
 * Wraps a DistributorGetAllEventsQuery, which DataAnnotations validation requires to be present.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    using System.ComponentModel.DataAnnotations;

    public class DistributorGetAllEventsWithDetailsQuery
    {
        [Required]
        public DistributorGetAllEventsQuery Query { get; set; }
    }
}
