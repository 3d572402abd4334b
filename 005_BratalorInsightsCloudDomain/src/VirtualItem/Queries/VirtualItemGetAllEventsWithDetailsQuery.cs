/*
 * Wraps a required events query, so a detailed lookup reuses its id, paging and ordering.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetAllEventsWithDetailsQuery
    {
        [Required]
        public VirtualItemGetAllEventsQuery Query { get; set; }
    }
}
