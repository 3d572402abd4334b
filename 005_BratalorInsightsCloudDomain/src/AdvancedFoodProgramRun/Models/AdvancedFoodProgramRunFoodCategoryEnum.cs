/*
 * Food categories grouped by diet, with each group's prefix matching a member of
 * AdvancedFoodProgramRunDietEnum. The values run without gaps from 0 to 38. AllFood takes 0 to 7,
 * Keto 8 to 16, Paleo 17 to 22, Vegan 23 to 30 and Vegetarian 31 to 38. Because the values are
 * explicit, reordering members does not change any category's integer.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models; 

public enum AdvancedFoodProgramRunFoodCategoryEnum {
    AllFoodHighStarchHighCarb = 0,
    AllFoodBeansAndLegumes = 1,
    AllFoodWholeGrains = 2,
    AllFoodFruits = 3,
    AllFoodSeedsAndNuts = 4,
    AllFoodMeatsFishPoultryEggsDairy = 5,
    AllFoodHealthyFats = 6,
    AllFoodVegetables = 7,
    
    /// <summary>
    /// Keto has nine categories, one more than AllFood, Vegan and Vegetarian.
    /// </summary>
    KetoFruits = 8,
    KetoNutsAndSeeds = 9,
    KetoNightshaderAndVegtablesLowInCarbs = 10,
    KetoRawFullFatDairy = 11,
    KetoHerbsAndSpices = 12,
    KetoLeanMeatAndFish = 13,
    KetoFattyFishAndMeatOrganMeatAndEggs = 14,
    KetoNonStarchyVegetables = 15,
    KetoHealthyFatsAndOils = 16,
    
    /// <summary>
    /// Paleo is the smallest group, with six categories.
    /// </summary>
    PaleoHerbsAndSpices = 17,
    PaleoNutsAndSeeds = 18,
    PaleoFruitsAndBerries = 19,
    PaleoHealthyFatsAndOils = 20,
    PaleoSeafoodMeatFishEggs = 21,
    PaleoUnlimitedVegetables = 22,
    
    VeganProcessedFoods = 23,
    VeganHerbsAndSpices = 24,
    VeganHealthyFats = 25,
    VeganFortifiedDairySubstitutes = 26,
    VeganBeansSeedsAndNuts = 27,
    VeganWholeGrain = 28,
    VeganFruits = 29,
    VeganVegetables = 30,
    
    VegetarianSweets = 31,
    VegetarianEggsAndDairy = 32,
    VegetarianHealthyFatsAndOils = 33,
    VegetarianNutsAndSeeds = 34,
    VegetarianLegumesAndSoy = 35,
    VegetarianWholeGrains = 36,
    VegetarianFruits = 37,
    VegetarianVegetables = 38,
}
