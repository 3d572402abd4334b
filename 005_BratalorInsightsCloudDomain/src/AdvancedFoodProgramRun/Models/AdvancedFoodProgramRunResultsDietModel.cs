/*
 * Gives one diet's share of a run's results: the diet id, an optional top category and its food
 * categories with their food ids.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsDietModel
    {
        public AdvancedFoodProgramRunDietEnum Id { get; set; }
        public AdvancedFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }
        public IEnumerable<AdvancedFoodProgramRunResultsCategoryModel>? Categories { get; set; }
    }
}
