/*
 * Query for one page of events of the dosage interval named by Id.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    [Identifier("Events")]
    public class DosageIntervalGetAllEventsQuery
    {
        public DosageIntervalGetAllEventsQuery()
        {
            // OrderReversed starts false, so a query built without setting it keeps the default
            // event order.
            OrderReversed = false;
        }

        [Identifier("DosageIntervals")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
