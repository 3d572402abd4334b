// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.Run.Commands.Requests;

/// <summary>Start (or restart) the run.</summary>
public class RunRunRequest : IAggregateRequest
{
}

public class RunCancelRequest : IAggregateRequest
{
}

public class RunCompletedRequest : IAggregateRequest
{
}

public class RunErrorRequest : IAggregateRequest
{
    public string Error { get; set; }
}
