/*
 * Parameters for fetching the Chargify components of physical products; the constructor sets
 * OnlyUnmapped to false.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductGetAllCharifyComponentsQuery
    {
        public PhysicalProductGetAllCharifyComponentsQuery()
        {
            OnlyUnmapped = false;
        }

        public bool OnlyUnmapped { get; set; }
    }
}
