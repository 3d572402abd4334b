/*
 * Stores distributor product images from three kinds of source: an uploaded file stream, a
 * LegacyDistributorProductGraphicModel from the Migration namespace, or an image URL. Every
 * overload takes the product identifier and returns a MasterAndHtmlImageModel, so callers handle
 * the stored image the same way whatever the source.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductImageRepository
    {
        Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
        Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, LegacyDistributorProductGraphicModel Image, CancellationToken cancellationToken = default);
        Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, string imageUrl, CancellationToken cancellationToken = default);
    }
}
