/*
 * Identifies one Pro import aggregate by Id, with an optional ETag. The Id override is sealed and
 * tagged with the same collection name the aggregate uses.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands
{
    public class SubscriptionProImportIdentifier : AggregateIdentifier
    {
        public SubscriptionProImportIdentifier()
        {
        }

        public SubscriptionProImportIdentifier(string id)
        {
            Id = id;
        }

        /// <summary>
        /// The ETag is set only through this overload. The other constructors leave it at its
        /// default.
        /// </summary>
        public SubscriptionProImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("SubscriptionProImports")]
        public sealed override string Id { get; set; }
    }
}
