/*
 * Holds the account id and run id that name a program run; both are marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetClientTokenQuery
    {
        [Required]
        public string AccountId { get; set; }
        [Required]
        public string Id { get; set; }
    }
}
