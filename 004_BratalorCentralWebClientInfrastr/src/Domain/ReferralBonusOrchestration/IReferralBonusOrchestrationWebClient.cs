/*
 * Declares control of the referral bonus orchestration. The shared sequential queries read one
 * instance or a page, and two commands start or terminate an instance. Each member is a
 * HandleAsync overload resolved by argument type and returns the orchestration model.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.ReferralBonusOrchestration
{
    /// <summary>
    /// What ReferralBonusOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IReferralBonusOrchestrationWebClient
    {
        Task<ReferralBonusOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ReferralBonusOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Start uses the create request without input, so no input model goes along with the
        /// command, unlike the import orchestrations that carry one.
        /// </summary>
        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
