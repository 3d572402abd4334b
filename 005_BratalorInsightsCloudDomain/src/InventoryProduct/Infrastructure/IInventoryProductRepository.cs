using Bratalor.Insights.Cloud.Domain.InventoryProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves InventoryProduct aggregates.
    /// </summary>
    public interface IInventoryProductRepository : IAggregateRepository<InventoryProductIdentifier, InventoryProductAggregate, InventoryProductModel>
    {
    }
}
