/*
 * Adds a lookup of the last successful email sync orchestration to the generic orchestration
 * queries it inherits for that model.
 */
namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Queries;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

public interface IAuth0EmailSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<Auth0EmailSyncOrchestrationModel>
{
    Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
