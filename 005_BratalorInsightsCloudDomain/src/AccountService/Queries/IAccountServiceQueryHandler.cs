/*
 * Declares the queries for account services. Each can be fetched singly or as a paged list, either
 * as the plain model or as the with-details model. The query type chooses both the shape and the
 * overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Queries;

public interface IAccountServiceQueryHandler {
    Task<AccountServiceModel> HandleAsync(AccountServiceGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<AccountServiceWithDetailsModel> HandleAsync(AccountServiceGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountServiceWithDetailsModel>> HandleAsync(AccountServiceGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountServiceModel>> HandleAsync(AccountServiceGetAllQuery query, CancellationToken cancellationToken = default);
}
