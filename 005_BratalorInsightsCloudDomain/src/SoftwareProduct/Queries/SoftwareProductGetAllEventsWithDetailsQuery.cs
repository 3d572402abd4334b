/*
 * Wraps a SoftwareProductGetAllEventsQuery as a Required Query property and adds no parameters of
 * its own.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using System.ComponentModel.DataAnnotations;

    public class SoftwareProductGetAllEventsWithDetailsQuery
    {
        [Required]
        public SoftwareProductGetAllEventsQuery Query { get; set; }
    }
}
