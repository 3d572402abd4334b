/*
 * Asks for one item's display summary by its marked Id and a language, the single-item form.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetDisplaySummaryFromCacheQuery
    {
        [Identifier("VirtualItems")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}
