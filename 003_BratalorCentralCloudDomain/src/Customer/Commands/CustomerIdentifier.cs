/*
 * Identifies one customer aggregate by its string Id, which the attribute ties to the Customers
 * identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands;

public class CustomerIdentifier : AggregateIdentifier
{
    public CustomerIdentifier() { }
    public CustomerIdentifier(string id) { Id = id; }

    [Identifier("Customers")]
    public sealed override string Id { get; set; }
}
