/*
 * Extends the product and component pair with its related products, each paired with its
 * component, and with full category models instead of bare ids.
 */
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Models
{
    public class PhysicalProductWithExpandedDetailsModel
    {
        public PhysicalProductModel PhysicalProduct { get; set; }
        public PhysicalProductComponentModel Component { get; set; }
        public IEnumerable<PhysicalProductWithDetailsModel> RelatedProducts { get; set; }
        public IEnumerable<PhysicalProductCategoryModel> Categories { get; set; }
    }
}
