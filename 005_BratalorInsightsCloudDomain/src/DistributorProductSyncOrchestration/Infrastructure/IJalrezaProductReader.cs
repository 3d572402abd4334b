/*
 * Reads all Jalreza products as ExternalProductStockModel items in a single call, which takes no
 * cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure
{
    public interface IJalrezaProductReader
    {
        Task<IEnumerable<ExternalProductStockModel>> GetAllJalrezaProductsAsync();
    }
}
