namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
    /// <summary>
    /// Invitation after process location enum.
    /// </summary>
    public enum InvitationAfterProcessLocationEnum
    {
        /// <summary>
        /// Program run.
        /// </summary>
        ProgramRun,

        /// <summary>
        /// Appointment.
        /// </summary>
        Appointment,

        /// <summary>
        /// Client
        /// </summary>
        Client,

        /// <summary>
        /// Report
        /// </summary>
        Report,

        /// <summary>
        /// AppointmentPaymentRequest
        /// </summary>
        AppointmentPaymentRequest,

        /// <summary>
        /// Article
        /// </summary>
        Article

    }
}
