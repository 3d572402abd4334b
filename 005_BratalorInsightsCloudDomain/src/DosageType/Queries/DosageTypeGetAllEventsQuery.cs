/*
 * Query parameters for listing the events of one dosage type: its Id, paging through
 * PageParameters, and OrderReversed, which the constructor sets to false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    [IdentifierAttribute("Events")]
    public class DosageTypeGetAllEventsQuery
    {
        public DosageTypeGetAllEventsQuery()
        {
            this.OrderReversed = false;
        }

        [IdentifierAttribute("DosageTypes")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
