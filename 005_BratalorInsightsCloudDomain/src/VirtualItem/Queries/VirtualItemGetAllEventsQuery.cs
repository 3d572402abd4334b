/*
 * Queries one virtual item's events with paging. The Identifier attributes mark the class and its
 * Id with collection names.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    [Identifier("Events")]
    public class VirtualItemGetAllEventsQuery
    {
        public VirtualItemGetAllEventsQuery()
        {
            // Sets the same value a bool gets by default, so events stay in normal order unless a
            // caller asks otherwise.
            OrderReversed = false;
        }

        [Identifier("VirtualItems")]
        public string Id { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public bool OrderReversed { get; set; }
    }
}
