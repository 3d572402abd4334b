namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    /// Class that holds an AppointmentConfirmationOrchestration identifier.
    /// </summary>
    public class AppointmentConfirmationOrchestrationIdentifier : AggregateIdentifier
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentConfirmationOrchestrationIdentifier"/> class.
        /// </summary>
        public AppointmentConfirmationOrchestrationIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentConfirmationOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">AppointmentConfirmationOrchestration id.</param>
        public AppointmentConfirmationOrchestrationIdentifier(string id)
        {
            // ETag stays unset here, so this form carries no concurrency check.
            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentConfirmationOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">AppointmentConfirmationOrchestration id.</param>
        /// <param name="eTag">ETag.</param>
        public AppointmentConfirmationOrchestrationIdentifier(string id, string eTag)
        {
            // Supplying the ETag lets the update be rejected when the stored orchestration has
            // changed since it was read.
            this.Id = id;
            this.ETag = eTag;
        }

        #endregion

        #region Public Properties

        /// <inheritdoc/>
        [Identifier("AppointmentConfirmationOrchestrations")]
        public sealed override string Id { get; set; }

        #endregion
    }
}
