/*
 * Generic command that carries an AccountEmailIdentifier, a request constrained to
 * IAccountEmailRequest and an optional user id, all forwarded unchanged to the AggregateCommand
 * base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands
{
	public class AccountEmailCommand<T>: AggregateCommand<AccountEmailIdentifier, T>
		where T : IAccountEmailRequest
	{
		public AccountEmailCommand(AccountEmailIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
		{
		}
	}
}
