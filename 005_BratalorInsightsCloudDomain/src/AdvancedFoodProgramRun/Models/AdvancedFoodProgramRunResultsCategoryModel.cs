/*
 * Lists, for one food category within a diet's results, the ids of the foods that belong to it;
 * FoodIds may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsCategoryModel
    {
        public IEnumerable<string>? FoodIds { get; set; }
        [Required]
        public AdvancedFoodProgramRunFoodCategoryEnum Id { get; set; }
    }
}
