using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// The client an invitation is for.
    /// </summary>
    public class InvitationGetClientQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Invitations")]
        public string Id { get; set; }
    }
}
