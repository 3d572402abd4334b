/*
 * Wraps a ProgramGetAllEventsQuery as a nested Query that validation treats as required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    public class ProgramGetAllEventsWithDetailsQuery
    {
        [Required]
        public ProgramGetAllEventsQuery Query { get; set; } = default!;
    }
}
