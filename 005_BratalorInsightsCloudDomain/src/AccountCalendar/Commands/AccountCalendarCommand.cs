/*
 * Binds an account calendar identifier to a request of an account calendar request type, with an
 * optional user id, and passes all three unchanged to the base aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands
{
    public class AccountCalendarCommand<T> : AggregateCommand<AccountCalendarIdentifier, T>
        where T : IAccountCalendarRequest
    {
        public AccountCalendarCommand(AccountCalendarIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
