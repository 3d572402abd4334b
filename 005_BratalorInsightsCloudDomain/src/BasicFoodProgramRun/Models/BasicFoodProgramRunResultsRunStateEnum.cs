/*
 * Four results-run states, numbered zero to three in order.
 */
namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public enum BasicFoodProgramRunResultsRunStateEnum
    {
        Waiting,
        Running,
        Completed,
        Error
    }
}
