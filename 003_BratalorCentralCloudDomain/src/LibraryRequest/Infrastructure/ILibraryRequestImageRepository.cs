/*
 * Declares storage for a library request image, whose insert returns a string.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Infrastructure;

public interface ILibraryRequestImageRepository
{
    Task<string> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default);
}
