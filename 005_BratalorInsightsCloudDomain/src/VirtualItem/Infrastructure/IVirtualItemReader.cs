/*
 * Declares a read side for virtual items with two HandleAsync overloads chosen by query type. A
 * by-id query yields one model, and a get-all query yields a PagedResult of models.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemReader
{
    Task<VirtualItemModel> HandleAsync(
        VirtualItemGetByIdQuery query,
        CancellationToken cancellationToken = default);
    
    Task<PagedResult<VirtualItemModel>> HandleAsync(
        VirtualItemGetAllQuery query,
        CancellationToken cancellationToken = default);
}
