/*
 * Filter for listing balance products. Paged defaults to true, which returns one page chosen by
 * PageParameters. With Paged false, the query handler follows every continuation token and returns
 * all matches in one result.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    [Identifier("ChargifyBalanceProducts")]
    public class ChargifyBalanceProductGetAllQuery
    {
        public ChargifyBalanceProductGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string SearchText { get; set; }

        public bool? Professional { get; set; }

        public bool? Archived { get; set; }

        public bool Paged { get; set; }
    }
}
