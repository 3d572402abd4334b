/*
 * Declares the referral bonus orchestration lifecycle as HandleAsync overloads: create without
 * input, process, rewind and terminate, picked by the request type in
 * ReferralBonusOrchestrationCommand.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands
{
    public interface IReferralBonusOrchestrationCommandHandler
    {
        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Processing is the only overload with a domain-specific request and its own result type.
        /// The other three use the shared orchestration requests and return the orchestration
        /// model.
        /// </summary>
        Task<ReferralBonusOrchestrationProcessResultModel> HandleAsync(ReferralBonusOrchestrationCommand<ReferralBonusOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
