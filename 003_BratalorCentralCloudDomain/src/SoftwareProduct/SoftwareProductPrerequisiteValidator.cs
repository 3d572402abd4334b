/*
 * Checks that a set of requested addon ids can be bought together for one software product. Each
 * requested id must name a non-archived addon of that product. Each prerequisite of a requested
 * addon must also be in the requested set. The first failure stops the check with an exception, so
 * the error reported depends on the order of the requested ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct
{
    public static class SoftwareProductPrerequisiteValidator
    {
        /// <summary>
        /// Validate that the addons contain their prerequisites, throwing an exception with details included in Data if they don't.
        /// </summary>
        public static void Validate(SoftwareProductModel softwareProduct, IEnumerable<string> addonIds)
        {
            // An empty or null selection passes at once, even when softwareProduct is null.
            if (addonIds == null || !addonIds.Any())
            {
                return;
            }
            if (softwareProduct == null)
            {
                throw new InvalidOperationException("Cannot Validate without the Software Product");
            }
            // Archived addons are left out, so requesting one fails below as not found.
            var softwareProductAddonIds = softwareProduct?.Addons?.Where(a=>!a.Archived).Select(a => a.Id)?.ToList() ?? new List<string>();
            var hashedSoftwareProductAddonIds = new HashSet<string>(softwareProductAddonIds);
            foreach (var addonId in addonIds)
            {
                // An id that is unknown or archived throws ObjectNotFoundException before any
                // prerequisite is checked.
                if (!hashedSoftwareProductAddonIds.Contains(addonId))
                {
                    throw new ObjectNotFoundException(
                        $"Addon {addonId} not found in Software Product {softwareProduct.Id}");
                }

                // The search runs over all addons, including archived ones; Single throws if two
                // addons share this id.
                var addon = softwareProduct.Addons.Single(a => a.Id == addonId);
                if (addon.PrerequisiteIds != null && addon.PrerequisiteIds.Any())
                {
                    foreach (var prerequisiteId in addon.PrerequisiteIds)
                    {
                        // A prerequisite passes only if it is itself requested. For example, ["b"]
                        // where b needs "a" throws, while ["b","a"] passes.
                        if (!addonIds.Contains(prerequisiteId))
                        {
                            // The name is null when no addon has the prerequisite's id.
                            var prerequisiteAddon = softwareProduct.Addons.SingleOrDefault(a => a.Id == prerequisiteId);
                            throw new InvalidOperationException($"Addon {addonId} is missing prerequisite {prerequisiteId}")
                                .AddToData("Error", "SoftwareProductPrerequisiteMissing")
                                .AddToData("AddonId", addonId)
                                .AddToData("AddonName", addon.Name)
                                .AddToData("MissingPrerequisiteId", prerequisiteId)
                                .AddToData("MissingPrerequisiteName", prerequisiteAddon?.Name);
                        }
                    }
                }
            }
        }
    }
}
