/*
 * Declares the query handler for description section options through three overloads. Get-all and
 * get-all-with-cache each return a plain enumerable, not the PagedResult that the reader's own
 * get-all query yields. Their query types also differ from the reader's.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;

public interface IVirtualItemDescriptionSectionOptionQueryHandler
{
    Task<VirtualItemDescriptionSectionOptionModel> HandleAsync(
        VirtualItemDescriptionSectionOptionGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<VirtualItemDescriptionSectionOptionModel>> HandleAsync(
        VirtualItemDescriptionSectionOptionGetAllQuery query,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<VirtualItemDescriptionSectionOptionModel>> HandleAsync(
        VirtualItemDescriptionSectionOptionGetAllWithCacheQuery query,
        CancellationToken cancellationToken = default);
}
