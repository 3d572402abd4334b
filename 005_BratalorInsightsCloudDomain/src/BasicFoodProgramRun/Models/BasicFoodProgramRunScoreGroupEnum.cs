/*
 * Two score groups, High and Low, numbered zero and one.
 */
namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public enum BasicFoodProgramRunScoreGroupEnum
    {
        High,
        Low
    }
}
