/*
 * Reads a named blob resource, either as a string or as raw bytes, asynchronously with
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IResourceReader
    {
        Task<string> GetAsStringAsync(string blobName, CancellationToken cancellationToken = default);
        Task<byte[]> GetAsByteArrayAsync(string blobName, CancellationToken cancellationToken = default);
    }
}
