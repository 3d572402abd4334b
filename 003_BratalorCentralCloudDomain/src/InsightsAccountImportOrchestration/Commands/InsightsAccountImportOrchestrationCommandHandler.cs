/*
 * Drives the import of Insights accounts into per-account import records. Creating an
 * orchestration builds its input and hands it to the repository; unless a full run is asked for,
 * it takes a created-date lower bound from the most recent orchestration so that only newer
 * accounts are checked. Rewind and terminate go straight to the repository. Processing reads
 * accounts page by page in ascending creation order and starts or reruns each account's import. A
 * result object tallies skipped, completed and error counts, records the last created date
 * handled, and says whether work remains after the one-minute time budget.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.WebClient.Domain.Account;
using System.Linq;
using System.Diagnostics;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;

public class InsightsAccountImportOrchestrationCommandHandler : IInsightsAccountImportOrchestrationCommandHandler
{
	private readonly IInsightsAccountImportOrchestrationRepository insightsAccountImportOrchestrationRepository;
	private readonly IInsightsAccountImportOrchestrationQueryHandler insightsAccountImportOrchestrationQueryHandler;
	private readonly IAccountWebClient insightsAccountWebClient;
	private readonly IInsightsAccountImportCommandHandler insightsAccountImportCommandHandler;
	/// <summary>
	/// Supplies FreeOnly, which limits processing to accounts without paid add-ons and rules out
	/// the other account filters.
	/// </summary>
	private readonly IInsightsAccountImportSettings insightsAccountImportSettings;
	private readonly IInsightsAccountImportQueryHandler insightsAccountImportQueryHandler;

	public InsightsAccountImportOrchestrationCommandHandler
	(
		IInsightsAccountImportOrchestrationRepository insightsAccountImportOrchestrationRepository,
		IInsightsAccountImportOrchestrationQueryHandler insightsAccountImportOrchestrationQueryHandler,
		IAccountWebClient insightsAccountWebClient,
		IInsightsAccountImportCommandHandler insightsAccountImportCommandHandler,
		IInsightsAccountImportSettings insightsAccountImportSettings,
		IInsightsAccountImportQueryHandler insightsAccountImportQueryHandler
	)
	{
		this.insightsAccountImportOrchestrationRepository = insightsAccountImportOrchestrationRepository;
		this.insightsAccountImportOrchestrationQueryHandler = insightsAccountImportOrchestrationQueryHandler;
		this.insightsAccountWebClient = insightsAccountWebClient;
		this.insightsAccountImportCommandHandler = insightsAccountImportCommandHandler;
		this.insightsAccountImportSettings = insightsAccountImportSettings;
		this.insightsAccountImportQueryHandler = insightsAccountImportQueryHandler;
	}

	public async Task<InsightsAccountImportOrchestrationModel> HandleAsync
	(
		InsightsAccountImportOrchestrationCommand<OrchestrationCreateRequest<InsightsAccountImportOrchestrationCreateInputModel>> command,
		CancellationToken cancellationToken = default
	)
	{
		//Use last checked createdDate if not full
		DateTime? checkOnOrAfter = null;

		// A missing input is replaced with a new model so the flag reads below have an object to
		// read.
		if (command.Request.Input == null)
		{
			command.Request.Input = new InsightsAccountImportOrchestrationCreateInputModel();
		}

		// Unless Full is set, the run starts from where the last orchestration got to; with Full
		// the bound stays null and accounts of every creation date are read.
		if (!command.Request.Input.Full)
		{
			checkOnOrAfter = await GetCheckOnOrAfterAsync(cancellationToken).ConfigureAwait(false);
		}

		InsightsAccountImportOrchestrationInputModel input = new InsightsAccountImportOrchestrationInputModel
		{
			CheckOnOrAfter = checkOnOrAfter,
			ActiveOnly = command.Request.Input.ActiveOnly,
			HasStripeSubscriptionOnly = command.Request.Input.HasStripeSubscriptionOnly,
			ProfessionalOnly = command.Request.Input.ProfessionalOnly,
			SkipCompleted = command.Request.Input.SkipCompleted,
		};

		InsightsAccountImportOrchestrationModel aggregate = await insightsAccountImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);

		return aggregate;
	}

	public async Task<InsightsAccountImportOrchestrationModel> HandleAsync
	(
		InsightsAccountImportOrchestrationCommand<OrchestrationRewindRequest> command,
		CancellationToken cancellationToken = default
	)
	{
		InsightsAccountImportOrchestrationModel aggregate = await insightsAccountImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

		return aggregate;
	}

	public async Task<InsightsAccountImportOrchestrationModel> HandleAsync
	(
		InsightsAccountImportOrchestrationCommand<OrchestrationTerminateRequest> command,
		CancellationToken cancellationToken = default
	)
	{
		InsightsAccountImportOrchestrationModel aggregate = await insightsAccountImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

		return aggregate;
	}

	/// <summary>
	/// Prefers the last orchestration's LastCheckedCreatedDate and falls back to its own
	/// CheckOnOrAfter, so a run that handled no account passes its bound on unchanged. When no
	/// orchestration exists yet, the not-found exception yields null and the next run reads all
	/// accounts.
	/// </summary>
	private async Task<DateTime?> GetCheckOnOrAfterAsync
	(
		CancellationToken cancellationToken = default
	)
	{
		DateTime? checkOnOrAfter;

		try
		{
			InsightsAccountImportOrchestrationModel lastAggregate = await insightsAccountImportOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);

			checkOnOrAfter = lastAggregate.Progress?.LastCheckedCreatedDate ?? lastAggregate.Input?.CheckOnOrAfter;
		}
		catch (ObjectNotFoundException)
		{
			checkOnOrAfter = null;
		}

		return checkOnOrAfter;
	}

	public async Task<InsightsAccountImportOrchestrationProcessResultModel> HandleAsync
	(
		InsightsAccountImportOrchestrationCommand<InsightsAccountImportOrchestrationProcessRequest> command,
		CancellationToken cancellationToken = default
	)
	{
		// Each process command gets a fresh result that ProcessAsync fills in place and may leave
		// early.
		InsightsAccountImportOrchestrationProcessResultModel processResult = new InsightsAccountImportOrchestrationProcessResultModel();

		InsightsAccountImportOrchestrationInputModel input = command.Request.Input;

		await ProcessAsync(input, processResult, cancellationToken).ConfigureAwait(false);

		return processResult;
	}

	private async Task ProcessAsync
	(
		InsightsAccountImportOrchestrationInputModel input,
		InsightsAccountImportOrchestrationProcessResultModel processResult,
		CancellationToken cancellationToken = default
	)
	{
		Stopwatch stopwatch = Stopwatch.StartNew();

		// Time budget checked before each account; once it is exceeded the run may stop and report
		// that more remains.
		TimeSpan cutoff = TimeSpan.FromMinutes(1);

		string? accountContinuationToken = null;

		DateTime? createdDateOnOrAfter = input.CheckOnOrAfter;

		// FreeOnly forces the professional filter to false, so combining it with filters that
		// select paying accounts is rejected before any account is read.
		if (insightsAccountImportSettings.FreeOnly)
		{
			if (input.ProfessionalOnly || input.HasStripeSubscriptionOnly || input.ActiveOnly)
			{
				throw new InvalidOperationException("Cannot use ProfessionalOnly, HasStripeSubscriptionOnly, or ActiveOnly if FreeOnly is true.");
			}
		}

		while (true)
		{
			// Accounts come sorted by ascending creation date, 100 per page, so
			// LastCheckedCreatedDate only moves forward and the next run can resume from it;
			// IsProfessional is false under FreeOnly, true under ProfessionalOnly, and otherwise
			// null for no filter.
			PagedResult<AccountModel> result = await insightsAccountWebClient.HandleAsync(
				new AccountGetAllQuery
				{
					IsProfessional = insightsAccountImportSettings.FreeOnly ? false : (input.ProfessionalOnly ? true : null),
					HasSubscriptionId = input.HasStripeSubscriptionOnly ? true : null,
					LicenseStatus = input.ActiveOnly ? AccountLicenseStatusEnum.Active : null,
					CreatedOnOrAfter = createdDateOnOrAfter,
					Sort = AccountGetAllSortEnum.CreatedDateAsc,
					PageParameters = new PageParametersModel
					{
						ContinuationToken = accountContinuationToken,
						MaxItemCount = 100
					}
				},
				cancellationToken
				).ConfigureAwait(false);

			if (result != null && result.Items.Any())
			{
				foreach (AccountModel account in result.Items)
				{
					if (stopwatch.Elapsed > cutoff)
					{
						// The run stops only when LastCheckedCreatedDate differs from the starting
						// bound; while the two are equal, processing continues past the cutoff.
						// HasMore tells the caller that another run is needed.
						if (processResult.LastCheckedCreatedDate != input.CheckOnOrAfter)
						{
							processResult.HasMore = true;

							return;
						}
					}

					if (insightsAccountImportSettings.FreeOnly)
					{
						// An account counts as free when it has no add-on list or every add-on id
						// is "free": a null list gives null != false, which is true, while [free,
						// pro] gives false, and that account is skipped without moving
						// LastCheckedCreatedDate.
						bool isFree = account.License.Addons?
							.Select(a => a.Id)
							.All(i => i == "free") != false;

						if (!isFree)
						{
							continue;
						}
					}

					await ProcessInsightsAccountImportAsync(account, input.SkipCompleted, processResult, cancellationToken).ConfigureAwait(false);

					// Recorded after the account is handled, so the date marks the latest account
					// already processed; a resumed run that reads on or after it sees that account
					// again.
					processResult.LastCheckedCreatedDate = account.AggregateInfo.CreatedDate;
				}
			}

			// A page without a token is the last one, so all matching accounts have been read and
			// HasMore is cleared.
			if (result.ContinuationToken == null)
			{
				processResult.HasMore = false;

				return;
			}

			accountContinuationToken = result.ContinuationToken;
		}
	}

	/// <summary>
	/// Decides for one account whether to skip, create or rerun its import, and counts the outcome
	/// in processResult.
	/// </summary>
	private async Task ProcessInsightsAccountImportAsync
	(
		AccountModel account,
		bool skipCompleted,
		InsightsAccountImportOrchestrationProcessResultModel processResult,
		CancellationToken cancellationToken = default
	)
	{
		if (account == null)
		{
			throw new ArgumentNullException();
		}

		InsightsAccountImportModel? insightsAccountImport;

		try
		{
			insightsAccountImport = await insightsAccountImportQueryHandler.HandleAsync(new InsightsAccountImportGetByIdQuery { Id = account.Id }).ConfigureAwait(false);
		}
		catch (ObjectNotFoundException)
		{
			insightsAccountImport = null;
		}

		// An import that is still running is left alone and counted as skipped, as is a completed
		// one when skipCompleted is set.
		if (insightsAccountImport != null && insightsAccountImport.Status == ProcessStatusEnum.Running)
		{
			processResult.SkippedCount++;

			return;
		}

		if (insightsAccountImport != null && skipCompleted && insightsAccountImport.Status == ProcessStatusEnum.Completed)
		{
			processResult.SkippedCount++;

			return;
		}

		// No import exists yet for this account, so a new one is added under the account's id.
		if (insightsAccountImport == null)
		{
			insightsAccountImport = await insightsAccountImportCommandHandler.HandleAsync(
				new InsightsAccountImportCommand<InsightsAccountImportAddRequest>(
					new InsightsAccountImportIdentifier(account.Id),
					new InsightsAccountImportAddRequest()
					)).ConfigureAwait(false);
		}
		else
		{
			try
			{
				insightsAccountImport = await insightsAccountImportCommandHandler.HandleAsync(
					new InsightsAccountImportCommand<InsightsAccountImportRerunRequest>(
						new InsightsAccountImportIdentifier(insightsAccountImport.Id, insightsAccountImport.ETag),
						new InsightsAccountImportRerunRequest()
						)).ConfigureAwait(false);
			}
			catch (OptimisticConcurrencyException)
			{
				processResult.SkippedCount++;

				return;
			}
		}

		// Any outcome other than Completed, including a null result, is counted as an error.
		if (insightsAccountImport?.Status == ProcessStatusEnum.Completed)
		{
			processResult.CompletedCount++;
		}
		else
		{
			processResult.ErrorCount++;
		}
	}
}
