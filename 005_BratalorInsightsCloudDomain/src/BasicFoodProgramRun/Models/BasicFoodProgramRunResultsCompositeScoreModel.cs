/*
 * Holds four double scores for a run: an adaptability index plus emotional, functional and
 * energetic values.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsCompositeScoreModel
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
