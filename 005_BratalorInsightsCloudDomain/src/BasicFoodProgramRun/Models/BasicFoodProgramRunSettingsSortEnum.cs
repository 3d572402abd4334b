/*
 * Sort options for run settings: by Name or by Score.
 */
namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public enum BasicFoodProgramRunSettingsSortEnum
    {
        Name,
        Score
    }
}
