/*
 * Identifies a virtual item aggregate by Id and optionally by ETag, using the same VirtualItems
 * identifier attribute that the aggregate puts on its Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands
{
    public class VirtualItemIdentifier : AggregateIdentifier
    {
        public VirtualItemIdentifier()
        {
        }

        public VirtualItemIdentifier(string id)
        {
            Id = id;
        }

        public VirtualItemIdentifier(string id, string eTag)
            : base()
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Sealed, so subclasses cannot override Id again.
        /// </summary>
        [Identifier("VirtualItems")]
        public sealed override string Id { get; set; }
    }
}
