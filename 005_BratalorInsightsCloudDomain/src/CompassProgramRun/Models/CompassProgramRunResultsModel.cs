/*
 * Computed output of a run: the required composite score, an optional projected composite score,
 * per-product, per-system and per-service result lists, and a Version.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsModel
    {
        public CompassProgramRunResultsModel()
        {
            // Starts each new instance at version 1 instead of the int default 0.
            Version = 1;
        }

        [Required]
        public CompassProgramRunResultsCompositeScoreModel CompositeScore { get; set; }        
        public CompassProgramRunResultsCompositeScoreModel ProjectedCompositeScore { get; set; }
        public IEnumerable<CompassProgramRunResultsProductModel> Products { get; set; }
        public IEnumerable<CompassProgramRunResultsSystemModel> Systems { get; set; }
        public IEnumerable<CompassProgramRunResultsServiceModel> Services { get; set; }        
        [Required]
        public int Version { get; set; }
    }
}
