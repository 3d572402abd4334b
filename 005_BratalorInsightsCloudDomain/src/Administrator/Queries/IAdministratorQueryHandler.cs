/*
 * Declares every administrator read. These are lookups by id or by user id, paged lists, the
 * with-details variants of both, and paged event histories. Event items use the aggregate event
 * models from ZettaVision.CloudCore, not this domain's models.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries;

public interface IAdministratorQueryHandler {
    Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// A second single-item lookup, keyed by user id instead of administrator id, that returns the
    /// same AdministratorModel.
    /// </summary>
    Task<AdministratorModel> HandleAsync(AdministratorGetByUserIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Same event query shape as the overload above, but each page holds
    /// AggregateEventWithDetailsModel items.
    /// </summary>
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<AdministratorWithDetailsModel> HandleAsync(AdministratorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(AdministratorGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
}
