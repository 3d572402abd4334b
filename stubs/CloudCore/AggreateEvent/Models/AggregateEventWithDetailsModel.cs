// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.AggreateEvent.Models;

public class AggregateEventWithDetailsModel
{
    public AggregateEventModel AggregateEvent { get; set; }

    public AggregateEventCreatedByDetailsModel CreatedByDetails { get; set; }
}
