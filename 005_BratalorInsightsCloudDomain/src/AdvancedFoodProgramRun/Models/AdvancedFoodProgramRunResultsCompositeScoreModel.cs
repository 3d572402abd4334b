/*
 * Holds four composite scores of a run's results as doubles: an adaptability index plus emotional,
 * functional and energetic values.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsCompositeScoreModel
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
