/*
 * Parameters for listing physical products: page settings, optional archived and internal-only
 * filters, and a Paged flag that the constructor sets to true.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    [Identifier("PhysicalProducts")]
    public class PhysicalProductGetAllQuery
    {
        public PhysicalProductGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from an explicit true or false.
        /// </summary>
        public bool? Archived { get; set; }
        public bool? InternalOnly { get; set; }

        public bool Paged { get; set; }
    }
}
