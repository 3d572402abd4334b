/*
 * Takes a full URL and returns a shortened form of it as a string.
 */
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IUrlShortener
    {
        Task<string> ShortenAsync(string url, CancellationToken cancellationToken = default);
    }
}
