/*
 * Results-run states. default(AdvancedFoodProgramRunResultsRunStateEnum) is Waiting, value 0.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

public enum AdvancedFoodProgramRunResultsRunStateEnum {
    Waiting = 0,
    Running = 1,
    Completed = 2,
    Error = 3,
}
