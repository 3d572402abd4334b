/*
 * Declares the infrastructure reader for administrators, fetching one by id or a paged list.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Queries;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;

public interface IAdministratorReader {
    Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default);
}
