/*
 * Turns the Jalreza store's product records into ExternalProductStockModel values that keep only
 * the product id and its in-stock flag.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Stubs.Jalreza;

namespace Backend.Insights.DistributorProductSyncOrchestration;

public class JalrezaProductReader : IJalrezaProductReader
{
    private readonly JalrezaStore store;

    public JalrezaProductReader(JalrezaStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// ToList runs the projection before the task is built, so callers get a snapshot taken at call
    /// time rather than a lazy query that rereads the store.
    /// </summary>
    public Task<IEnumerable<ExternalProductStockModel>> GetAllJalrezaProductsAsync() =>
        Task.FromResult<IEnumerable<ExternalProductStockModel>>(store.GetProducts().Select(p => new ExternalProductStockModel { ExternalProductId = p.Id, InStock = p.InStock }).ToList());
}
