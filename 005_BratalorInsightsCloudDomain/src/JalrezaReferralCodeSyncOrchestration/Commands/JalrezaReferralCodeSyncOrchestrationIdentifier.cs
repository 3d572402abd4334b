namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands
{
    /// <summary>
    /// Oh sreferralcode sync orchestration identifier.
    /// </summary>
    public class JalrezaReferralCodeSyncOrchestrationIdentifier : ZettaVision.CloudCore.Domain.AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationIdentifier"/> class.
        /// </summary>
        public JalrezaReferralCodeSyncOrchestrationIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">Id.</param>
        public JalrezaReferralCodeSyncOrchestrationIdentifier(string id)
        {
            // The sync orchestration is not scoped to an account, so the id alone identifies a
            // run.
            Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="eTag">ETag.</param>
        public JalrezaReferralCodeSyncOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            // The ETag ties a command to the version of the orchestration it was read from.
            ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("JalrezaReferralCodeSyncOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
