/*
 * Query for report account data by a required account id and client id, with an optional client
 * parent id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunReportAccountQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }

        public string ClientParentId { get; set; }
    }
}
