/*
 * Sends a text message to one phone number, asynchronously with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ITexter
    {
        Task SendAsync(string toPhone, string text, CancellationToken cancellationToken = default);
    }
}
