/*
 * Score and score group for one food, keyed by a virtual item id that the report step resolves to
 * a name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsFoodModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public double Score { get; set; }

        [Required]
        public BasicFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }
    }
}
