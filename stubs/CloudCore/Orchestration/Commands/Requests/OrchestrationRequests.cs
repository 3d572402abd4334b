// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

/// <summary>Starts an orchestration with the given input.</summary>
public class OrchestrationCreateRequest<T> : IOrchestrationRequest
    where T : class
{
    public T Input { get; set; }
}

public class OrchestrationCreateWithoutInputRequest : IOrchestrationRequest
{
}

public class OrchestrationRewindRequest : IOrchestrationRequest
{
    public string Reason { get; set; }
}

public class OrchestrationTerminateRequest : IOrchestrationRequest
{
    public string Reason { get; set; }
}
