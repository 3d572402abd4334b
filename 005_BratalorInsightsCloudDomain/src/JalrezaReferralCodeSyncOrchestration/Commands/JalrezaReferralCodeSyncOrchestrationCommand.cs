using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands
{
    /// <summary>
    /// Oh sreferralcode sync orchestration command.
    /// </summary>
    /// <typeparam name="T">Aggregate request.</typeparam>
    public class JalrezaReferralCodeSyncOrchestrationCommand<T> : AggregateCommand<JalrezaReferralCodeSyncOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationCommand{T}"/> class.
        /// </summary>
        /// <param name="identifier">Aggregate identifier.</param>
        /// <param name="request">Aggregate request.</param>
        public JalrezaReferralCodeSyncOrchestrationCommand(
            JalrezaReferralCodeSyncOrchestrationIdentifier identifier,
            T request)
            : base(identifier, request)
        {
        }
    }
}
