// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.AggreateEvent.Models;

/// <summary>Who made a change: the user and what they are (Type, e.g. "Administrator" or "Account").</summary>
public class AggregateEventCreatedByDetailsModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Type { get; set; }

    public string UserId { get; set; }
}
