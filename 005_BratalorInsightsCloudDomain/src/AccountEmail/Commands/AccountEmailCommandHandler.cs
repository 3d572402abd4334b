/*
 * Creates account emails. After checking the account id, each attempt asks the reader for the next
 * email id under that account and builds the aggregate from the identifier and request. It then
 * inserts the aggregate through the repository and returns the stored model. When the insert
 * reports that the object already exists, the loop waits and starts over with a freshly fetched
 * id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands
{
	public class AccountEmailCommandHandler : IAccountEmailCommandHandler
	{
		private readonly IAccountEmailRepository accountEmailRepository;
		private readonly IAccountEmailReader accountEmailReader;


		public AccountEmailCommandHandler(IAccountEmailRepository accountEmailRepository, IAccountEmailReader accountEmailReader)
		{
			this.accountEmailRepository = accountEmailRepository;
			this.accountEmailReader = accountEmailReader;
		}

		public async Task<AccountEmailModel> HandleAsync(AccountEmailCommand<AccountEmailCreateRequest> command, CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

			// Counts failed inserts. The fifth failure rethrows, so there are at most four
			// half-second waits, about two seconds, before giving up.
			int insertTries = 0;

			while (true)
			{
				try
				{
					// Each attempt overwrites command.Identifier.Id, so any id the caller supplied
					// is ignored. The command is left holding the last id tried.
					command.Identifier.Id = await accountEmailReader.HandleAsync(new AccountEmailGetNextIdQuery { AccountId = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);
					var aggregate = new AccountEmailAggregate(command.Identifier, command.Request);
					return await accountEmailRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
				}
				catch (ObjectAlreadyExistsException)
				{
					insertTries++;

					if (insertTries >= 5)
					{
						throw;
					}

					// The delay observes the token, so a cancellation during the wait throws
					// TaskCanceledException instead of retrying.
					await Task.Delay(TimeSpan.FromSeconds(0.5), cancellationToken).ConfigureAwait(false);
				}
			}
		}
	}
}
