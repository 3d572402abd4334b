/*
 * Fetches a named blob as a string or as raw bytes. The useInternalBaseUrl flag, false by default,
 * asks for the internal base URL instead.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IResourceReader
{
    Task<string> GetAsStringAsync(string blobName, bool useInternalBaseUrl = false, CancellationToken cancellationToken = default);
    Task<byte[]> GetAsByteArrayAsync(string blobName, bool useInternalBaseUrl = false, CancellationToken cancellationToken = default);
}
