/*
 * Write side for an account's food entries. It creates one entry, removes one, creates entries
 * from a query, or removes all.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands
{
    public interface IAccountFoodCommandHandler
    {
        Task<AccountFoodModel> HandleAsync(AccountFoodCommand<AccountFoodCreateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Only creation returns a model. The remove, create-with-query and remove-all overloads
        /// return a bare Task, so callers receive no resulting state.
        /// </summary>
        Task HandleAsync(AccountFoodCommand<AccountFoodRemoveRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(AccountFoodCommand<AccountFoodCreateWithQueryRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(AccountFoodCommand<AccountFoodRemoveAllRequest> command, CancellationToken cancellationToken = default);
    }
}
