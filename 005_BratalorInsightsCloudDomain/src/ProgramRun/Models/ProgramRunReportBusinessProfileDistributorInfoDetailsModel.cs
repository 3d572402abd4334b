/*
 * Distributor details for a report's business profile: the distributor name and rank name are
 * required, while the rank image is optional.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunReportBusinessProfileDistributorInfoDetailsModel
    {
        [Required]
        public string DistributorName { get; set; }

        [Required]
        public string RankName { get; set; }

        public MasterAndHtmlImageModel RankImage { get; set; }
    }
}
