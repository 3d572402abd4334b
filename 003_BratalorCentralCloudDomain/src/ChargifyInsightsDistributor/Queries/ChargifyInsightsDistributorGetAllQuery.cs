/*
 * Holds the filter and paging options for listing mapped records. Archived is nullable, so it can
 * be left unset. Paged starts as true, so a caller must clear it to get every page at once from
 * the handler.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    [Identifier("ChargifyInsightsDistributors")]
    public class ChargifyInsightsDistributorGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string SearchText { get; set; }

        public bool? Archived { get; set; }

        public bool Paged { get; set; }

        public ChargifyInsightsDistributorGetAllQuery()
        {
            Paged = true;
        }
    }
}
