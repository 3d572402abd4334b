/*
 * Lists seven special collection kinds. The explicit values 0 to 6 fix each member's number, so
 * reordering the declarations does not change those numbers.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

public enum VirtualItemSpecialCollectionEnum
{
    Services = 0,
    LifestyleAreas = 1,
    FoundationalSystems = 2,
    AllFoods = 3,
    AllFoodCategories = 4,
    SNPs = 5,
    SNPIndications = 6
}
