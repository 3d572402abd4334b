/*
 * Four doubles summing up a run; [Required] never fails on them, so any unset value reads as 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsCompositeScoreModel
    {
        [Required]
        public double AdaptabilityIndex { get; set; }
        [Required]
        public double Emotional { get; set; }
        [Required]
        public double Functional { get; set; }
        [Required]
        public double Energetic { get; set; }        
    }
}
