namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Request to process a batch of appointment confirmations for the given accounts.
    /// </summary>
    public class AppointmentConfirmationOrchestrationProcessBatchRequest : IAppointmentConfirmationOrchestrationRequest
    {
        #region Constructors

        #endregion

        /// <summary>
        /// Gets or sets the Account Ids.
        /// <para>Nullable: <c>true</c>.</para>
        /// </summary>
        [Required]
        public IEnumerable<string> AccountIds { get; set; }
    }
}
