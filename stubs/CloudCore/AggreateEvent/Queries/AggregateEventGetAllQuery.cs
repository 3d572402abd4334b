// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.AggreateEvent.Queries;

/// <summary>The events of one aggregate, addressed by its full path (see FullyQualifiedIdentifier).</summary>
public class AggregateEventGetAllQuery
{
    public string Identifier { get; set; }

    public PageParametersModel PageParameters { get; set; }

    /// <summary>Newest first when true.</summary>
    public bool OrderReversed { get; set; }

    /// <summary>Only events whose id (the version number) is at most this.</summary>
    public string IdLessThanOrEqual { get; set; }
}
