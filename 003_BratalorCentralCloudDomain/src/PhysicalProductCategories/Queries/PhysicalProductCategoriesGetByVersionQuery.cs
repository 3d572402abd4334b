/*
 * Query for the categories at one Version, which carries the Identifier attribute under
 * "Versions".
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries
{
    public class PhysicalProductCategoriesGetByVersionQuery
    {
        [Identifier("Versions")]
        public int Version { get; set; }
    }
}
