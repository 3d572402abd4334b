/*
 * Converts distributor products to and from CSV. GetCsvAsync turns a sequence of
 * DistributorProductCsvModel into file bytes, and GetProductsAsync parses a FileStreamModel back
 * into that model sequence.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductCsvMapper
    {
        Task<byte[]> GetCsvAsync(IEnumerable<DistributorProductCsvModel> products, CancellationToken cancellationToken = default);
        Task<IEnumerable<DistributorProductCsvModel>> GetProductsAsync(FileStreamModel csv, CancellationToken cancellationToken = default);
    }
}
