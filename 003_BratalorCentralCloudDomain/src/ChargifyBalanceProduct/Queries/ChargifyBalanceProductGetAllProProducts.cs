/*
 * Query for all Pro products; OnlyUnmapped drops those whose id a balance product already uses.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    public class ChargifyBalanceProductGetAllProProducts
    {
        public ChargifyBalanceProductGetAllProProducts()
        {
            OnlyUnmapped = false;
        }

        public bool OnlyUnmapped { get; set; }
    }
}
