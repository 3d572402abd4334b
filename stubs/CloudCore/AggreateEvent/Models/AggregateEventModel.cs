// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.AggreateEvent.Models;

/// <summary>
/// One change to an aggregate: the request that made it, and who made it when.
/// </summary>
public class AggregateEventModel
{
    public string Id { get; set; }

    public string AggregateId { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string RequestType { get; set; }

    public string RequestTypeDisplayName { get; set; }

    public IAggregateRequest Request { get; set; }
}
