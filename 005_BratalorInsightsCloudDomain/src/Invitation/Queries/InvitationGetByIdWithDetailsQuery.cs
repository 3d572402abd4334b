using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// One invitation with its client and program details.
    /// </summary>
    public class InvitationGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Invitations")]
        public string Id { get; set; }
    }
}
