/*
 * Configures one diet: its id, an optional virtual item id, and the food categories that make up
 * the diet.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunConfigDietModel
    {
        public AdvancedFoodProgramRunDietEnum Id { get; set; }
        public string? VirtualItemId { get; set; }
        public IEnumerable<AdvancedFoodProgramRunConfigCategoryModel>? Categories { get; set; }
    }
}
