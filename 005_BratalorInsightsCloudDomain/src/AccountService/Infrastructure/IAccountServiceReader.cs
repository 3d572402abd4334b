/*
 * Declares the infrastructure reader for account services, fetching one by id or a paged list.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;
using Bratalor.Insights.Cloud.Domain.AccountService.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Infrastructure;

public interface IAccountServiceReader {
    Task<AccountServiceModel> HandleAsync(AccountServiceGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountServiceModel>> HandleAsync(AccountServiceGetAllQuery query, CancellationToken cancellationToken = default);
}
