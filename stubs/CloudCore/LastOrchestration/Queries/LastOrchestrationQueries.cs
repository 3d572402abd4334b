// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;

namespace ZettaVision.CloudCore.Domain.LastOrchestration.Queries;

public class LastOrchestrationGetAllQuery
{
    /// <summary>When set, only those whose past-warning-threshold flag equals it.</summary>
    public bool? PastWarningThreshold { get; set; }
}

public interface ILastOrchestrationQueryHandler
{
    Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default);
}
