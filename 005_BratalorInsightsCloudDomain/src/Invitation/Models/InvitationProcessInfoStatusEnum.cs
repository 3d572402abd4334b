namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
    /// <summary>
    /// Invitation process info status enum.
    /// </summary>
    public enum InvitationProcessInfoStatusEnum
    {
        /// <summary>
        /// Waiting.
        /// </summary>
        Waiting,

        /// <summary>
        /// Processing.
        /// </summary>
        Processing,

        /// <summary>
        /// Error.
        /// </summary>
        Error,

        /// <summary>
        /// Completed.
        /// </summary>
        Completed
    }
}
