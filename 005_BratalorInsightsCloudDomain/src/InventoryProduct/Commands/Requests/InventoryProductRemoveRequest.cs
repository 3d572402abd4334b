/*
 * Empty marker; deletion uses only the command's identifier.
 */
namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests
{
    public class InventoryProductRemoveRequest : IInventoryProductRequest
    {
    }
}
