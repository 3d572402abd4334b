using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Queries
{
    /// <summary>
    /// The link clients open to schedule with the account.
    /// </summary>
    public class InvitationGetScheduleUrlQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }
    }
}
