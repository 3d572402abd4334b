/*
 * Sort options for run settings. Name is 0 and therefore the default.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

public enum AdvancedFoodProgramRunSettingsSortEnum {
    Name = 0,
    Score= 1,
}
