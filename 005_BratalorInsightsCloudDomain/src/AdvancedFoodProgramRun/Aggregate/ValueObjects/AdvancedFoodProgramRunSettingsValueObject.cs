/*
 * Holds the display and filter choices of a run: view, score group, sort and diet.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.ValueObjects
{
	public class AdvancedFoodProgramRunSettingsValueObject
	{
		private AdvancedFoodProgramRunSettingsValueObject()
		{
			// Without a model the defaults are list view, high score group, sort by score and all
			// foods.
			View = AdvancedFoodProgramRunSettingsViewEnum.List;
			ScoreGroup = AdvancedFoodProgramRunScoreGroupEnum.High;
			Sort = AdvancedFoodProgramRunSettingsSortEnum.Score;
			Diet = AdvancedFoodProgramRunDietEnum.AllFood;
		}

		public AdvancedFoodProgramRunSettingsValueObject(AdvancedFoodProgramRunSettingsModel model)
		{
			// Each model field is copied as is, with no defaults filled in.
			View = model.View;
			ScoreGroup = model.ScoreGroup;
			Sort = model.Sort;
			Diet = model.Diet;
		}

		public AdvancedFoodProgramRunSettingsViewEnum View { get; set; }
		public AdvancedFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }
		public AdvancedFoodProgramRunSettingsSortEnum Sort { get; set; }
		public AdvancedFoodProgramRunDietEnum Diet { get; set; }
	}
}
