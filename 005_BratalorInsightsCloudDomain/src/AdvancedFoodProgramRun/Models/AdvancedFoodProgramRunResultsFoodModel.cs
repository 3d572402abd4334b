/*
 * Holds one food's result: its id, a double score and the score group it belongs to.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsFoodModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public double Score { get; set; }

        [Required]
        public AdvancedFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }
    }
}
