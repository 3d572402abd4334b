/*
 * Holds display settings for a basic food program run: view, score group and sort. The public
 * constructor copies all three from a settings model. The private one sets defaults of List view,
 * High score group and sort by Score.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.ValueObjects
{
    public class BasicFoodProgramRunSettingsValueObject
    {
        private BasicFoodProgramRunSettingsValueObject()
        {
            this.View = BasicFoodProgramRunSettingsViewEnum.List;
            this.ScoreGroup = BasicFoodProgramRunScoreGroupEnum.High;
            this.Sort = BasicFoodProgramRunSettingsSortEnum.Score;
        }

        public BasicFoodProgramRunSettingsValueObject(BasicFoodProgramRunSettingsModel model)
        {
            this.View = model.View;
            this.ScoreGroup = model.ScoreGroup;
            this.Sort = model.Sort;
        }


        /// <summary>
        /// The setters are public, so these values can change after construction without any
        /// checks.
        /// </summary>
        public BasicFoodProgramRunSettingsViewEnum View { get; set; }
        public BasicFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }

        public BasicFoodProgramRunSettingsSortEnum Sort { get; set; }
    }
}
