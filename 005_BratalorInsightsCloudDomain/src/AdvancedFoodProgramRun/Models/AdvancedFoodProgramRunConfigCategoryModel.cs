/*
 * Links one food category in a diet configuration to an optional virtual item id.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunConfigCategoryModel
    {
        public AdvancedFoodProgramRunFoodCategoryEnum Id { get; set; }
        public string? VirtualItemId { get; set; }
    }
}
