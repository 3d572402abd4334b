/*
 * Query for distributor details by a required distributor id, with an optional rank id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunReportBusinessProfileDistributorInfoDetailsQuery
    {
        [Required]
        public string DistributorId { get; set; }

        public string RankId { get; set; }
    }
}
