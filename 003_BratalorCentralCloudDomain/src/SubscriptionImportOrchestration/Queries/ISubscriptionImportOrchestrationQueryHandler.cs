/*
 * Extends the shared generic orchestration query handler for the subscription import model. It
 * adds one read for the last successful orchestration, whose nullable result means there may be
 * none.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Queries
{
    public interface ISubscriptionImportOrchestrationQueryHandler : IOrchestrationQueryHandler<SubscriptionImportOrchestrationModel>
    {
        Task<SubscriptionImportOrchestrationModel?> HandleAsync(SubscriptionImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
    }
}
