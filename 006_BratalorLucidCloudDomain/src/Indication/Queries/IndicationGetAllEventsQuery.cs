/*
 * Names one indication by Id and pages through its stored events; OrderReversed, false unless set,
 * asks the event reader for the reverse of its default order.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries
{
    /// <summary>
    /// Query for the event list of one indication.
    /// </summary>
    [Identifier("Events")]
    public class IndicationGetAllEventsQuery
    {
        [Identifier("Indications")]
        public string Id { get; set; }
        
        public PageParametersModel PageParameters { get; set; }
        
        public bool OrderReversed { get; set; }

        public IndicationGetAllEventsQuery()
        {
            OrderReversed = false;
        }
    }
}
