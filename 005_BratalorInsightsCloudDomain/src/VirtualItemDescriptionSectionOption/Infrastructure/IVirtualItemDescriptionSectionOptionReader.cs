/*
 * Declares the reader for description section options, with the query type selecting the overload.
 * A by-id query returns one model, the reader-specific get-all query returns a PagedResult, and
 * the next-id query returns a string.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Infrastructure;

public interface IVirtualItemDescriptionSectionOptionReader
{
    Task<VirtualItemDescriptionSectionOptionModel> HandleAsync(
        VirtualItemDescriptionSectionOptionGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<VirtualItemDescriptionSectionOptionModel>> HandleAsync(
        VirtualItemDescriptionSectionOptionGetAllForReaderQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Here the next id comes from a query, whereas virtual items get theirs from
    /// IVirtualItemIdGenerator.
    /// </summary>
    Task<string> HandleAsync(
        VirtualItemDescriptionSectionOptionGetNextIdQuery query,
        CancellationToken cancellationToken = default);
}
