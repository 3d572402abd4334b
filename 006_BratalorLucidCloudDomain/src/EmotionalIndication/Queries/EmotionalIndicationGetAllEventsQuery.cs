/*
 * Names the emotional indication whose events are listed, plus the page to read and the sort
 * order.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries
{
    /// <summary>
    /// Query for the event list of one emotional indication.
    /// </summary>
    [Identifier("Events")]
    public class EmotionalIndicationGetAllEventsQuery
    {
        [Identifier("EmotionalIndications")]
        public string Id { get; set; }
        
        public PageParametersModel PageParameters { get; set; }
        
        public bool OrderReversed { get; set; }

        /// <summary>
        /// Events come in their default order unless OrderReversed is set after construction.
        /// </summary>
        public EmotionalIndicationGetAllEventsQuery()
        {
            OrderReversed = false;
        }
    }
}
