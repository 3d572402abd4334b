/*
 * Declares the query side for virtual items, with one HandleAsync overload per query type, so the
 * query object's type alone selects the operation. Lookups by id, legacy id or name return a
 * single model. Listings and event histories return paged results. Collection, vector and
 * contraindication lookups return plain enumerables, and the Excel file query returns a byte
 * array.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

public interface IVirtualItemQueryHandler
{
    Task<VirtualItemModel> HandleAsync(
        VirtualItemGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemGetByLegacyIdQuery query,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemGetByNameQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<VirtualItemModel>> HandleAsync(
        VirtualItemGetAllQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The result is raw bytes, the same type that IVirtualItemExcelWriter.GetFileAsBytes produces.
    /// </summary>
    Task<byte[]> HandleAsync(
        VirtualItemGetExcelFileQuery query,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The two event listings differ only in query and element type; the details variant below
    /// pages AggregateEventWithDetailsModel instead.
    /// </summary>
    Task<PagedResult<AggregateEventModel>> HandleAsync(
        VirtualItemGetAllEventsQuery query,
        CancellationToken cancellationToken = default);
    
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
        VirtualItemGetAllEventsWithDetailsQuery query,
        CancellationToken cancellationToken = default);
    
    Task<IEnumerable<VectorItemModel>> HandleAsync(
        VirtualItemGetVectorItemsQuery query,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The collection-items query yields summary models, whereas the Full variant below returns
    /// complete VirtualItemModel instances for the same kind of lookup.
    /// </summary>
    Task<IEnumerable<VirtualItemSummaryModel>> HandleAsync(
        VirtualItemGetCollectionItemsQuery query,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<VirtualItemModel>> HandleAsync(
        VirtualItemGetCollectionItemsFullQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Collections and collection items share the summary element type, but only the all-summaries
    /// query below is paged.
    /// </summary>
    Task<IEnumerable<VirtualItemSummaryModel>> HandleAsync(
        VirtualItemGetCollectionsQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<VirtualItemSummaryModel>> HandleAsync(
        VirtualItemGetAllSummariesQuery query,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<ContraindicationQuestionResultModel>> HandleAsync(
        VirtualItemGetContraindicationQuestionResultsQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The two cache-named queries return display summaries, either one at a time or as a plain
    /// enumerable rather than a paged result.
    /// </summary>
    Task<VirtualItemDisplaySummaryModel> HandleAsync(
        VirtualItemGetDisplaySummaryFromCacheQuery query,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<VirtualItemDisplaySummaryModel>> HandleAsync(
        VirtualItemGetAllDisplaySummaryFromCacheQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The element type matches what IVirtualItemSpecialCollectionReader.GetAllAsync returns.
    /// </summary>
    Task<IEnumerable<VirtualItemSpecialCollectionModel>> HandleAsync(
        VirtualItemGetAllSpecialCollectionsQuery query, 
        CancellationToken cancellationToken = default);
}
