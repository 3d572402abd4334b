/*
 * Empty marker query that selects the handler overload which searches for a completed run.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Queries;

public class RoleSyncOrchestrationGetLastSucessfulQuery
{
}
