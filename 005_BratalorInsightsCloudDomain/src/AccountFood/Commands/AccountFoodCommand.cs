/*
 * Typed command for one account food: the identifier names account and item, and T fixes which
 * request kind and handler overload applies.
 */
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands
{
    public class AccountFoodCommand<T> : AggregateCommand<AccountFoodIdentifier, T> where T : IAccountFoodRequest
    {
        public AccountFoodCommand(AccountFoodIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
