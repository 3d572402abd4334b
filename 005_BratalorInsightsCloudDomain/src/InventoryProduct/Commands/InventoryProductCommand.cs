/*
 * Defines a command that pairs an inventory product identifier with a request of a type
 * constrained to IInventoryProductRequest and the id of the user issuing it, all handed to the
 * AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands
{
    public class InventoryProductCommand<T> : AggregateCommand<InventoryProductIdentifier, T>
        where T : IInventoryProductRequest
    {
        public InventoryProductCommand(InventoryProductIdentifier identifier, T request, string userId) : base(
            identifier,
            request, userId)
        {
        }
    }
}
