/*
 * Declares storage for a custom ordering of collection item ids, kept per virtual item.
 * UpsertAsync writes the id sequence under an identifier, and GetAsync reads it back as strings.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemCollectionItemsCustomOrderRepository
{
    Task UpsertAsync(
        VirtualItemIdentifier identifier,
        IEnumerable<string> collectionItemIds,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<string>> GetAsync(
        VirtualItemIdentifier identifier,
        CancellationToken cancellationToken = default);
}
