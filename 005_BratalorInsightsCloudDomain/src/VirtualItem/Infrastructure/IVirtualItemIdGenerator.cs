/*
 * Declares an asynchronous source for the next virtual item id, returned as a string.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemIdGenerator
{
    Task<string> GetNextIdAsync(
        CancellationToken cancellationToken = default);
}
