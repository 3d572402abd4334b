// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace ZettaVision.CloudCore.Domain.Orchestration.Queries;

/// <summary>Orchestrations of one kind, newest first, filtered by each field that is set.</summary>
public class OrchestrationSequentialGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<OrchestrationStatusEnum> Statuses { get; set; }

    public DateTime? CreatedAfter { get; set; }

    public DateTime? CreatedBefore { get; set; }
}

public class OrchestrationSequentialGetByIdQuery
{
    public string Id { get; set; }

    /// <summary>False by default: the history is loaded only when asked for.</summary>
    public bool IncludeHistory { get; set; }
}

/// <summary>The newest orchestration of one kind.</summary>
public class OrchestrationSequentialGetLastQuery
{
}
