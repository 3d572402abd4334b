/*
 * Identifies one orchestration aggregate. The constructors set Id and, optionally, the inherited
 * ETag. Id is overridden, sealed, and tagged with the Auth0EmailSyncOrchestrations identifier
 * attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationIdentifier : AggregateIdentifier
    {

        public Auth0EmailSyncOrchestrationIdentifier()
        {
        }


        public Auth0EmailSyncOrchestrationIdentifier(string id)
        {
            Id = id;
        }


        public Auth0EmailSyncOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }


        [Identifier("Auth0EmailSyncOrchestrations")]
        public override sealed string Id { get; set; }
    }
}
