using SyroRix.CloudCore.Domain.Orchestration.Models;
using SyroRix.CloudCore.Domain.Orchestration.Queries;
using SyroRix.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Queries;

/// <summary>
/// Marker query that selects the last-completed lookup overload.
/// </summary>
public class RoleSyncOrchestrationGetLastSucessfulQuery
{
}
