/*
 * Lists stored Chargify Compass 2 products, one page at a time by default. With Paged false, the
 * handler gathers every page itself and overwrites PageParameters.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
    [Identifier(CollectionNames.ChargifyCompass2Products)]
    public class ChargifyCompass2ProductGetAllQuery
    {
        public ChargifyCompass2ProductGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string SearchText { get; set; }

        public bool? Archived { get; set; }

		public bool Paged { get; set; }
	}
}
