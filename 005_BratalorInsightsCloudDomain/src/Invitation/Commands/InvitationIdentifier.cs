/*
 * Identifies one invitation by account id and invitation id, with an optional ETag kept by the
 * AggregateIdentifier base.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands
{
    public class InvitationIdentifier : AggregateIdentifier
    {
        public InvitationIdentifier()
        {
        }

        public InvitationIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public InvitationIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Overrides the base Id and is sealed, so no subclass can override it again.
        /// </summary>
        [Identifier("Invitations")]
        public override sealed string Id { get; set; }
    }
}
