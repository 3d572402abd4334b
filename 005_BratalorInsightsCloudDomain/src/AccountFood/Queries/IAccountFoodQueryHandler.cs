/*
 * Declares the reads for account food data. A single item can be fetched by id, with or without
 * details, and paged lists come in the same two shapes. The compiler picks each overload from the
 * type of the query passed in.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Queries;

public interface IAccountFoodQueryHandler {
    Task<AccountFoodModel> HandleAsync(AccountFoodGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<AccountFoodWithDetailsModel> HandleAsync(AccountFoodGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountFoodWithDetailsModel>> HandleAsync(AccountFoodGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountFoodModel>> HandleAsync(AccountFoodGetAllQuery query, CancellationToken cancellationToken = default);
}
