/*
 * Identifier for remote user aggregates; the constructors set Id alone or Id with ETag, and the
 * sealed Id keeps its Identifier tag in subclasses.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands
{
    public class RemoteUserIdentifier : AggregateIdentifier
    {
        public RemoteUserIdentifier()
        {
        }

        public RemoteUserIdentifier(string id)
        {
            Id = id;
        }

        public RemoteUserIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("RemoteUsers")]
        public sealed override string Id { get; set; }
    }
}
