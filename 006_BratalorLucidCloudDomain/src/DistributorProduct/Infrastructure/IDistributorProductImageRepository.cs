/*
 * Stores an uploaded file stream for the product named by the identifier and returns an
 * ImageReferenceModel for the stored image.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;

public interface IDistributorProductImageRepository
{
    Task<ImageReferenceModel> InsertAsync(
        DistributorProductIdentifier identifier,
        FileStreamModel fileStream,
        CancellationToken cancellationToken = default);
}
