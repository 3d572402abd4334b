/*
 * Query contract for the role sync orchestration. It inherits the generic orchestration queries
 * from IOrchestrationQueryHandler<RoleSyncOrchestrationModel> and adds one overload for the last
 * successful orchestration.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Queries
{

    public interface IRoleSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<RoleSyncOrchestrationModel>
    {
        Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default);
    }
}
