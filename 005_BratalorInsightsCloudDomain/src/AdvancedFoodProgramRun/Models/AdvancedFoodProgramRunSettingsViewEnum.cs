/*
 * View options for run settings. List is 0 and therefore the default.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

public enum AdvancedFoodProgramRunSettingsViewEnum {
    List = 0,
    Category = 1,
}
