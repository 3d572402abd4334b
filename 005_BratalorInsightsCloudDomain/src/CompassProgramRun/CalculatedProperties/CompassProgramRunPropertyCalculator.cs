/*
 * Fills in derived properties on a run model before use; at present it only builds the combined
 * shopping list, merging the generated and manually added lists into one duplicate-free set, and
 * skips a null model.
 */
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.CalculatedProperties
{
    public static class CompassProgramRunPropertyCalculator
    {
        public static void AddProperties(CompassProgramRunModel model)
        {
            if (model == null)
            {
                return;
            }

            UpdateShoppingListCombined(model);
        }

        private static void UpdateShoppingListCombined(CompassProgramRunModel model)
        {
            // This is calculated from ShoppingList and ShoppingListManuallyAdded.
            if (model.ShoppingListCombined != null)
            {
                // A combined list that is already set is kept as is, so repeated calls do not
                // rebuild or overwrite it.
                return;
            }

            // The set drops duplicates, so ["a","b"] and ["b","c"] combine to {a,b,c}.
            var shoppingListCombined = new HashSet<string>();
            if (model.ShoppingList != null && model.ShoppingList.Any())
            {
                shoppingListCombined.UnionWith(model.ShoppingList);
            }
            if (model.ShoppingListManuallyAdded != null && model.ShoppingListManuallyAdded.Any())
            {
                shoppingListCombined.UnionWith(model.ShoppingListManuallyAdded);
            }
            // When both sources are null or empty, the result is stored as null rather than an
            // empty set.
            model.ShoppingListCombined = shoppingListCombined.Any() ? shoppingListCombined : null;
        }
    }
}
