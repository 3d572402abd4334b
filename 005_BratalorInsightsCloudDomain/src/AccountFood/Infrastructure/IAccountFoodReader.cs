/*
 * Storage-side read contract for account foods: one food by id, or a paged list, with the query
 * type selecting the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using Bratalor.Insights.Cloud.Domain.AccountFood.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Infrastructure
{
    public interface IAccountFoodReader
    {
        Task<AccountFoodModel> HandleAsync(AccountFoodGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AccountFoodModel>> HandleAsync(AccountFoodGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
