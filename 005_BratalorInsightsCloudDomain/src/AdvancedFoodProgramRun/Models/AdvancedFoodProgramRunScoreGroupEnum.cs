/*
 * Two score groups. High is 0 and therefore the default value.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

public enum AdvancedFoodProgramRunScoreGroupEnum {
    High = 0,
    Low = 1,
}
