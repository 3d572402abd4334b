namespace Bratalor.Central.Cloud.Domain.Subscription.Commands;

using ZettaVision.CloudCore.Domain;

/// <summary>
/// Represents the unique identifier for a <see cref="Models.SubscriptionModel"/>.
/// </summary>
public class SubscriptionIdentifier : AggregateIdentifier
{
    /// <summary>
    /// Parameterless constructor, so serializers and model binding can create the identifier before
    /// Id is set.
    /// </summary>
    public SubscriptionIdentifier()
    {
    }

    /// <summary>
    /// Wraps an existing subscription id without any validation or formatting.
    /// </summary>
    public SubscriptionIdentifier(string id)
    {
        Id = id;
    }

    /// <summary>
    /// Sealed so derived types cannot change how the id maps to the identifier attribute's name.
    /// </summary>
    [Identifier("Subscriptions")]
    public sealed override string Id { get; set; }
}
