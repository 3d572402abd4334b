/*
 * Reads a named blob asynchronously as text or bytes, and gives its URL synchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IResourceReader
{
    Task<string> GetAsStringAsync(string blobName, CancellationToken cancellationToken = default);
    Task<byte[]> GetAsByteArrayAsync(string blobName, CancellationToken cancellationToken = default);
    string GetUrl(string blobName);
}
