namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
    /// <summary>
    /// Invitation status enum.
    /// </summary>
    public enum InvitationStatusEnum
    {
        /// <summary>
        /// Revoked.
        /// </summary>
        Revoked,

        /// <summary>
        /// Pending.
        /// </summary>
        Pending,

        /// <summary>
        /// Completed.
        /// </summary>
        Completed,
    }
}
