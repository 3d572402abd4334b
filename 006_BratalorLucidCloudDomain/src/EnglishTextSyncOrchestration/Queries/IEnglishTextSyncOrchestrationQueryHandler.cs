using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de EnglishTextSyncOrchestration.
/// </summary>
public interface IEnglishTextSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<EnglishTextSyncOrchestrationModel>
{
	/// <summary>
	/// Adds a lookup of the last successful run to the shared orchestration queries inherited from
	/// the base interface.
	/// </summary>
	Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default);
}
