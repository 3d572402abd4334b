/*
 * Answers administrator queries: single lookups by id or by user id, paged lists, and paged event
 * histories with or without details. It also offers with-details variants of the single and list
 * reads. Each overload is picked by the query type passed in.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

public interface IAdministratorQueryHandler
{
    Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns one model rather than a list, in line with the create handler refusing a second
    /// administrator for the same user.
    /// </summary>
    Task<AdministratorModel> HandleAsync(AdministratorGetByUserIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);

    Task<AdministratorWithDetailsModel> HandleAsync(AdministratorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(AdministratorGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
}
