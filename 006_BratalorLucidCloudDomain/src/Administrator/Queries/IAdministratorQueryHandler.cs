/*
 * Query side for administrators. Besides lookup by id and paged listings, it finds an
 * administrator by user id and returns details models singly or paged. It also exposes the
 * aggregate's event history through the AggregateEvent models of ZettaVision.CloudCore, with or
 * without details. Each overload is selected by its query type.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;

public interface IAdministratorQueryHandler
{
    Task<AdministratorModel> HandleAsync(
        AdministratorGetByIdQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Finds the administrator by user id rather than by administrator id.
    /// </summary>
    Task<AdministratorModel> HandleAsync(
        AdministratorGetByUserIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorModel>> HandleAsync(
        AdministratorGetAllQuery query,
        CancellationToken cancellationToken = default);

    Task<AdministratorWithDetailsModel> HandleAsync(
        AdministratorGetByIdWithDetailsQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(
        AdministratorGetAllWithDetailsQuery query,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Event queries return paged event records, not administrator models.
    /// </summary>
    Task<PagedResult<AggregateEventModel>> HandleAsync(
        AdministratorGetAllEventsQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
        AdministratorGetAllEventsWithDetailsQuery query,
        CancellationToken cancellationToken = default);
}
