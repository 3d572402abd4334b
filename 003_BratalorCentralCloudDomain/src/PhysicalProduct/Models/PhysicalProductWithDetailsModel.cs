/*
 * Pairs a physical product model with its matching component model.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Models
{
    public class PhysicalProductWithDetailsModel
    {
        public PhysicalProductModel PhysicalProduct { get; set; }
        public PhysicalProductComponentModel Component { get; set; }
    }
}
