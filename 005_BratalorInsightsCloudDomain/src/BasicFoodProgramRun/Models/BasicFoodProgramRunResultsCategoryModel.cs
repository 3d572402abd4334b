/*
 * Lists the ids of the foods in one food category. A food may appear under several categories, and
 * the handler collects every match.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsCategoryModel
    {
        public IEnumerable<string> FoodIds { get; set; }

        [Required]
        public BasicFoodProgramRunFoodCategoryEnum Id { get; set; }
    }
}
