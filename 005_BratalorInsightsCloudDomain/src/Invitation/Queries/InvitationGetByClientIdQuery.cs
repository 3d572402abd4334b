using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// The one open invitation of a client.
    /// </summary>
    public class InvitationGetByClientIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string ClientId { get; set; }
    }
}
