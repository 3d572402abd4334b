/*
 * Stores client images per account from a FileStreamModel, and checks a URL against an account.
 * Both operations yield an ImageReferenceModel.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;

using ZettaVision.CloudCore.Domain.Models;

public interface IClientImageRepository
{
    Task<ImageReferenceModel> InsertAsync(string accountId, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    Task<ImageReferenceModel> ValidateAndGetImageReferenceAsync(string url, string accountId, CancellationToken cancellationToken = default);
}
