/*
 * Declares the command side for virtual items. Each HandleAsync overload takes a
 * VirtualItemCommand that wraps a different request type, and the compiler picks the overload from
 * that generic argument. Most overloads return the resulting VirtualItemModel. The
 * collection-items, vector-items and custom-order changes return only a Task, so callers get no
 * model back from them.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

public interface IVirtualItemCommandHandler
{
    /// <summary>
    /// Unlike every other overload here, this one returns a VirtualItemCreateRequest rather than a
    /// model. That value can be wrapped in a VirtualItemCommand and passed to the create overload
    /// below.
    /// </summary>
    Task<VirtualItemCreateRequest> HandleAsync(
        VirtualItemCommand<VirtualItemGenerateZLUNRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemCreateRequest> command,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Import and create both return a VirtualItemModel but take distinct request types.
    /// </summary>
    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemImportRequest> command,
        CancellationToken cancellationToken = default);
    
    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemChangeRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemChangeCollectionIdsRequest> command,
        CancellationToken cancellationToken = default);

    Task HandleAsync(
        VirtualItemCommand<VirtualItemChangeCollectionItemsRequest> command,
        CancellationToken cancellationToken = default);

    Task HandleAsync(
        VirtualItemCommand<VirtualItemChangeVectorItemsRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemUploadImageRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemModel> HandleAsync(
        VirtualItemCommand<VirtualItemRemoveImageRequest> command,
        CancellationToken cancellationToken = default);

    Task HandleAsync(
        VirtualItemCommand<VirtualItemChangeCollectionItemsCustomOrderRequest> command,
        CancellationToken cancellationToken = default);
}
