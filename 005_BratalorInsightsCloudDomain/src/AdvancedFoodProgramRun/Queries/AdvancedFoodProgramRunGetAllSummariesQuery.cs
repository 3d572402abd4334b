/*
 * Asks for a page of run summaries for one account; when BlobModifiedOnOrAfter is set, the handler
 * drops summaries whose blob date is earlier or missing.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    [Identifier("AdvancedFoodProgramRuns")]
    public class AdvancedFoodProgramRunGetAllSummariesQuery
    {
        public PageParametersModel PageParameters { get; set; }
        
        [Required]
        public string AccountId { get; set; }

        public System.DateTime? BlobModifiedOnOrAfter { get; set; }
    }
}
