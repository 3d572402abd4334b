/*
 * Diet choices with fixed values. AllFood is 0 and therefore the default.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models; 

public enum AdvancedFoodProgramRunDietEnum {
    AllFood = 0,
    
    Keto = 1,
    Paleo = 2,
    Vegan = 3,
    Vegetarian = 4,
}
