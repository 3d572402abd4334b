/*
 * Looks up one virtual item by its marked Id, optionally with a language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetByIdQuery
    {
        [Identifier("VirtualItems")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
