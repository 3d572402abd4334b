/*
 * Names a program run by its account id and run id, both required, for a request for its program
 * run token.
 */
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetProgramRunTokenQuery
    {
        [Required]
        public string AccountId { get; set; }
        [Required]
        public string Id { get; set; }
    }
}
