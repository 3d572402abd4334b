/*
 * Declares the command handler for the Jalreza referral code sync orchestration, with one
 * HandleAsync overload per request type wrapped in the generic
 * JalrezaReferralCodeSyncOrchestrationCommand. The overload is resolved from the command's type
 * argument, so create-without-input, process, rewind and terminate requests each reach a distinct
 * method. Three overloads return the orchestration model. The process overload returns a progress
 * model instead.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands
{
    public interface IJalrezaReferralCodeSyncOrchestrationCommandHandler
    {
        Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(
            JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command,
            CancellationToken cancellationToken = default);

        Task<JalrezaReferralCodeSyncOrchestrationProgressModel> HandleAsync(
            JalrezaReferralCodeSyncOrchestrationCommand<JalrezaReferralCodeSyncOrchestrationProcessRequest> command,
            CancellationToken cancellationToken = default);
        
        Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(
            JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationRewindRequest> command,
            CancellationToken cancellationToken = default);
        
        Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(
            JalrezaReferralCodeSyncOrchestrationCommand<OrchestrationTerminateRequest> command,
            CancellationToken cancellationToken = default);
    }
}
