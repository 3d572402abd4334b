/*
 * Holds how a run's results are shown: view, score group, sort and diet. The constructor sets the
 * defaults List, High, Score and AllFood, and Create builds a new instance, so every new run
 * starts with them.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunSettingsModel
    {
        public AdvancedFoodProgramRunSettingsModel()
        {
            View = AdvancedFoodProgramRunSettingsViewEnum.List;
            ScoreGroup = AdvancedFoodProgramRunScoreGroupEnum.High;
            Sort = AdvancedFoodProgramRunSettingsSortEnum.Score;
            Diet = AdvancedFoodProgramRunDietEnum.AllFood;
        }

        [Required]
        public AdvancedFoodProgramRunSettingsViewEnum View { get; set; }

        [Required]
        public AdvancedFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }

        [Required]
        public AdvancedFoodProgramRunSettingsSortEnum Sort { get; set; }

        [Required]
        public AdvancedFoodProgramRunDietEnum Diet { get; set; }
    }
}
