/*
 * Orders software products for display, and orders license addons to match that product order. The
 * first Sort puts the product with Id "free" first and "compasspro" second. It then adds the
 * remaining professional products, followed by the non-professional ones, each group ordered by
 * DisplayName. The second Sort runs the first on the products, takes addons in that order by
 * matching Id, and appends any unmatched addons afterwards.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct
{
    using System.Collections.Generic;
    using System.Linq;

    using Bratalor.Insights.Cloud.Domain.Account.Models;
    using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;

    public static class SoftwareProductSorter
    {
        public static IEnumerable<SoftwareProductModel> Sort(IEnumerable<SoftwareProductModel> softwareProducts)
        {
            var result = new List<SoftwareProductModel>();
            if (softwareProducts == null || !softwareProducts.Any())
            {
                return result;
            }

            // SingleOrDefault throws if two products share the Id "free", and the same holds for
            // "compasspro" below. When either is absent, nothing is added and the next group moves
            // up.
            var free = softwareProducts.SingleOrDefault(a => a.Id == "free");
            if (free != null)
            {
                result.Add(free);
            }

            var compassPro = softwareProducts.SingleOrDefault(a => a.Id == "compasspro");
            if (compassPro != null)
            {
                result.Add(compassPro);
            }

            var others = softwareProducts.Where(a => a.Id != "free" && a.Id != "compasspro").ToList();
            if (others.Any())
            {
                // Example: others A (professional, "Zeta") and B (not professional, "Alpha") come
                // out as A then B, because professional status ranks before DisplayName.
                result.AddRange(others.Where(a => a.IsProfessional).OrderBy(a => a.DisplayName));
                result.AddRange(others.Where(a => !a.IsProfessional).OrderBy(a => a.DisplayName));
            }

            return result;
        }

        public static IEnumerable<AccountLicenseAddonModel> Sort(IEnumerable<AccountLicenseAddonModel> addons, IEnumerable<SoftwareProductModel> softwareProducts)
        {
            var result = new List<AccountLicenseAddonModel>();

            if (addons == null || !addons.Any())
            {
                return result;
            }

            if (softwareProducts == null || !softwareProducts.Any())
            {
                // With no products to order by, the addons come back in their given order rather
                // than as an empty list.
                return addons;
            }

            foreach (var softwareProduct in Sort(softwareProducts))
            {
                // SingleOrDefault throws if two addons share this Id.
                var addon = addons.SingleOrDefault(a => a.Id == softwareProduct.Id);
                if (addon != null)
                {
                    result.Add(addon);
                }
            }

            // Addons whose Id matches no product are appended in their original order. For addons
            // [x, free] and products [free], the result is [free, x].
            if (result.Count != addons.Count())
            {
                var currentIds = new HashSet<string>(result.Select(a => a.Id));
                result.AddRange(addons.Where(a => !currentIds.Contains(a.Id)));
            }

            return result;
        }
    }
}
