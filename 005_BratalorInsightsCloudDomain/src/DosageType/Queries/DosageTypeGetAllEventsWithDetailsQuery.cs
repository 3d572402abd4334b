/*
 * Wraps a dosage type events query that the handler runs before adding event details.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    public class DosageTypeGetAllEventsWithDetailsQuery
    {
        [Required]
        public DosageTypeGetAllEventsQuery Query { get; set; }
    }
}
