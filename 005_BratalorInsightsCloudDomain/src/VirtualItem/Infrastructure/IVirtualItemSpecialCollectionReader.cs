/*
 * Declares an asynchronous read of all special collection models, taking nothing but a
 * cancellation token.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemSpecialCollectionReader
{
    Task<IEnumerable<VirtualItemSpecialCollectionModel>> GetAllAsync(
        CancellationToken cancellationToken = default);
}
