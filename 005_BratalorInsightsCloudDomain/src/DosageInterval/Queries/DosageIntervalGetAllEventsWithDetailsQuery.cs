/*
 * Wraps a dosage interval events query; the Required attribute makes validation reject a wrapper
 * without one.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    public class DosageIntervalGetAllEventsWithDetailsQuery
    {
        [Required]
        public DosageIntervalGetAllEventsQuery Query { get; set; }
    }
}
