/*
 * Selects one administrator's event history by Id with optional paging; OrderReversed starts false
 * in the constructor and is passed to the event reader.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    [Identifier("Events")]
    public class AdministratorGetAllEventsQuery
    {
        [Identifier("Administrators")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }

        public AdministratorGetAllEventsQuery()
        {
            OrderReversed = false;
        }
    }
}
