/*
 * Asks whether an email is available within an account; both values are marked required for
 * DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetEmailAvailableQuery
    {
        public ProgramRunGetEmailAvailableQuery()
        {
        }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Email { get; set; }
    }
}
