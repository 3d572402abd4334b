/*
 * Answers account-credit queries. Lookups by id and paged listings go straight to the credit
 * reader. The two progress queries instead count remote-client links through the client query
 * handler, one count per calendar month. The past-months query first reads the account so that its
 * creation time can bound how far back the counting goes. Every month window starts on the first
 * of a month, taken from the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCredit.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCredit.Queries
{
	public class AccountCreditQueryHandler : IAccountCreditQueryHandler
	{
		private readonly IClientQueryHandler clientQueryHandler;
		private readonly IAccountReader accountReader;
		private readonly IAccountCreditReader accountCreditReader;

		public AccountCreditQueryHandler(IAccountCreditReader accountCreditReader, IClientQueryHandler clientQueryHandler, IAccountReader accountReader)
		{
			this.clientQueryHandler = clientQueryHandler;
			this.accountReader = accountReader;
			this.accountCreditReader = accountCreditReader;
		}

		public async Task<AccountCreditModel> HandleAsync(AccountCreditGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			// The id is validated here, before the reader is reached; the paged listing below has
			// no such check.
			RequiredStringValidator.Validate(query.Id, nameof(query.Id));

			return await accountCreditReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<IEnumerable<AccountCreditPastMonthRemoteClientProgressModel>> HandleAsync(AccountCreditGetPastMonthsRemoteClientProgressQuery query, CancellationToken cancellationToken = default)
		{
			var result = new List<AccountCreditPastMonthRemoteClientProgressModel>();

			// make sure we have a query id
			RequiredStringValidator.Validate(query.Id, nameof(query.Id));

			// get the account info so we know what months to return for the query id
			var account = await accountReader.HandleAsync(new AccountGetByIdQuery{ Id = query.Id }).ConfigureAwait(false);

			// Worked example: if now falls in month N, thisMonth is the first of N and counting
			// starts at the first of N-1. Months still in progress are never included.
			var now = DateTime.UtcNow;
			var thisMonth = new DateTime(now.Year, now.Month, 1);
			var month = thisMonth.AddMonths(-1);
			var count = 0;

			// The condition compares creation time minus one month against the month start, so the
			// account's creation month itself is still counted. Example: for an account created on
			// day d of month C, month C passes, because day d of C-1 comes before the first of C.
			// Month C-1 fails. An account created this month gets an empty list. The result runs
			// newest first and holds at most 12 months.
			while (account.AggregateInfo.CreatedDate.AddMonths(-1) < month && count < 12)
			{
				var monthHistory = new AccountCreditPastMonthRemoteClientProgressModel();
				monthHistory.Month = month;
				// The counts run one after another, one client query per month. Each window runs
				// from that month's first up to the next month's first.
				var total = await clientQueryHandler.HandleAsync(new ClientGetCountQuery
				{
					Query = new ClientGetAllQuery
					{
						AccountId = query.Id,
						HasRemoteClient = true,
						LinkedBefore = month.AddMonths(1), 
						LinkedOnOrAfter = month
					}
				}, cancellationToken).ConfigureAwait(false);

				monthHistory.Total = Convert.ToInt32(total);
				result.Add(monthHistory);
				month = month.AddMonths(-1);
				count++;
			}

			return result;
		}

		public async Task<AccountCreditCurrentMonthRemoteClientProgressModel> HandleAsync(AccountCreditGetCurrentMonthRemoteClientProgressQuery query, CancellationToken cancellationToken = default)
		{
			// make sure we have a query id
			RequiredStringValidator.Validate(query.Id, nameof(query.Id));

			// get the month start
			var now = DateTime.UtcNow;
			// Unlike the past-months method, the month start here is built with DateTimeKind.Utc,
			// so both CurrentMonth and Cutoff carry UTC kind.
			var currentMonth = new DateTime(now.Year, now.Month, 1, 0,0,0, DateTimeKind.Utc);

			// Cutoff is the first of next month. Paired with LinkedOnOrAfter, the count covers
			// just the current calendar month so far.
			var cutoff = currentMonth.AddMonths(1);

			// get the total based on our cutoff 
			var total = Convert.ToInt32(await clientQueryHandler.HandleAsync(new ClientGetCountQuery
			{
				Query = new ClientGetAllQuery
				{
					AccountId = query.Id,
					HasRemoteClient = true,
					LinkedBefore = cutoff,
					LinkedOnOrAfter = currentMonth
				}
			}, cancellationToken).ConfigureAwait(false));
			
			// Remaining counts down from a fixed 16 and is floored at zero. A total of 10 gives 6,
			// and a total of 20 gives 0 rather than -4.
			var remaining = 16 - total;
			if (remaining < 0)
			{
				remaining = 0;
			}

			return new AccountCreditCurrentMonthRemoteClientProgressModel
			{
				CurrentMonth = currentMonth,
				Cutoff = cutoff,
				Total = total,
				Remaining = remaining
			};
		}

		/// <summary>
		/// This is a straight pass-through to the reader, with no validation of the paging query.
		/// </summary>
		public async Task<PagedResult<AccountCreditModel>> HandleAsync(AccountCreditGetAllQuery query, CancellationToken cancellationToken = default)
		{
			return await accountCreditReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}
	}
}
