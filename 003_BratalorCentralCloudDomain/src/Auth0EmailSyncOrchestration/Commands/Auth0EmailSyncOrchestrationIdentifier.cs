/*
 * Identifies one e-mail sync orchestration by id, optionally with an ETag. The Id override is
 * sealed, so subclasses cannot replace the property that carries the Identifier name.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationIdentifier : AggregateIdentifier
    {
        public Auth0EmailSyncOrchestrationIdentifier() { }
        public Auth0EmailSyncOrchestrationIdentifier(string id) { this.Id = id; }
        public Auth0EmailSyncOrchestrationIdentifier(string id, string eTag) { this.Id = id; this.ETag = eTag; }

        [Identifier("Auth0EmailSyncOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
