using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// One invitation of an account.
    /// </summary>
    public class InvitationGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Invitations")]
        public string Id { get; set; }
    }
}
