/*
 * Extends the generic orchestration query handler for referral bonus orchestrations with one extra
 * query for the last successful orchestration's model.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Queries
{
    public interface IReferralBonusOrchestrationQueryHandler : IOrchestrationQueryHandler<ReferralBonusOrchestrationModel>
    {
        Task<ReferralBonusOrchestrationModel> HandleAsync(ReferralBonusOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
    }
}
