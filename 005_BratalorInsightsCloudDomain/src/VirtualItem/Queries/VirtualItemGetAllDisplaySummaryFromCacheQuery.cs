/*
 * Holds several item ids and a language for a display-summary lookup covering many items at once.
 */
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetAllDisplaySummaryFromCacheQuery
    {
        public IEnumerable<string> Ids { get; set; }
        public string Language { get; set; }
    }
}
