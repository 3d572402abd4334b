/*
 * View options for run settings: List or Category, numbered zero and one.
 */
namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public enum BasicFoodProgramRunSettingsViewEnum
    {
        List,
        Category
    }
}
