/*
 * Parameters for a detailed physical product listing: the same filters as the plain list query
 * plus a currency, with the constructor setting Paged to true.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductGetAllWithDetailsQuery
    {
        public PhysicalProductGetAllWithDetailsQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public bool? InternalOnly { get; set; }
        public bool? Archived { get; set; }
        public bool Paged { get; set; }

        public string Currency { get; set; }
    }
}
