using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// The link a client opens to answer the invitation.
    /// </summary>
    public class InvitationGetUrlQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Invitations")]
        public string Id { get; set; }
    }
}
