/*
 * Display settings for a run's food list: view, score group filter and sort order.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunSettingsModel
    {
        /// <summary>
        /// A new instance starts with list view, the high score group and score sort, rather than
        /// each enum's zero value.
        /// </summary>
        public BasicFoodProgramRunSettingsModel()
        {
            this.View = BasicFoodProgramRunSettingsViewEnum.List;
            this.ScoreGroup = BasicFoodProgramRunScoreGroupEnum.High;
            this.Sort = BasicFoodProgramRunSettingsSortEnum.Score;
        }

        [Required]
        public BasicFoodProgramRunSettingsViewEnum View { get; set; }

        [Required]
        public BasicFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }

        [Required]
        public BasicFoodProgramRunSettingsSortEnum Sort { get; set; }
    }
}
