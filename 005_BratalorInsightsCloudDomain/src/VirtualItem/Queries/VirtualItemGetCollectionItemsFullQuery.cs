/*
 * Names a collection either by Id or by a nullable special-collection value, plus a language, for
 * a full item lookup.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetCollectionItemsFullQuery
    {
        public string Id { get; set; }
        public VirtualItemSpecialCollectionEnum? SpecialCollection { get; set; }
        public string Language { get; set; }
    }
}
