/*
 * Selects the last program run of an account, optionally narrowed by client, program, archived
 * state or whether a start date is set; only AccountId is required.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetLastQuery
    {
        [Required]
        public string AccountId { get; set; }
        public string ClientId { get; set; }
        public string ProgramId { get; set; }
        public bool? Archived { get; set; }
        public bool? HasStartDate { get; set; }
    }
}
