/*
 * Enumerates eight food categories. No values are assigned, so they number from zero in
 * declaration order.
 */
namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public enum BasicFoodProgramRunFoodCategoryEnum
    {
        HighStarchHighCarb,
        BeansAndLegumes,
        WholeGrains,
        Fruits,
        SeedsAndNuts,
        MeatsFishPoultryEggsDairy,
        HealthyFats,
        Vegetables
    }
}
