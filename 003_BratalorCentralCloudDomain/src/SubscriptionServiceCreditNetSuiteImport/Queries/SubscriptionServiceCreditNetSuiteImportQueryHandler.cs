/*
 * Answers read queries for service credit NetSuite imports. Stored import records come from the
 * reader and go through the property calculator before they are returned, for a single record and
 * for each item on a page alike. The summary query does not use the reader. It builds a live view
 * from Chargify instead: it fetches the subscription, converts its credit balance from cents, and
 * then collects all of the subscription's credit notes by following continuation tokens page by
 * page.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Chargify.Domain.CreditNote;
using Bratalor.Chargify.Domain.CreditNote.Models;
using Bratalor.Chargify.Domain.CreditNote.Queries;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;


public class SubscriptionServiceCreditNetSuiteImportQueryHandler : ISubscriptionServiceCreditNetSuiteImportQueryHandler
{
	private readonly ISubscriptionServiceCreditNetSuiteImportReader reader;

	private readonly ISubscriptionWebClient subscriptionWebClient;

	private readonly ICreditNoteWebClient creditNoteWebClient;

	public SubscriptionServiceCreditNetSuiteImportQueryHandler(
		ISubscriptionServiceCreditNetSuiteImportReader reader,
		ISubscriptionWebClient subscriptionWebClient,
		ICreditNoteWebClient creditNoteWebClient)
	{
		this.reader = reader;
		this.subscriptionWebClient = subscriptionWebClient;
		this.creditNoteWebClient = creditNoteWebClient;
	}

	public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default)
	{
		SubscriptionServiceCreditNetSuiteImportModel result = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

		SubscriptionServiceCreditNetSuiteImportPropertyCalculator.AddProperties(result);

		return result;
	}

	public async Task<PagedResult<SubscriptionServiceCreditNetSuiteImportModel>> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default)
	{
		PagedResult<SubscriptionServiceCreditNetSuiteImportModel> result = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

		// A null or empty page skips the calculator; otherwise each item is passed to it, and the
		// paged result is returned as received.
		if (result.Items != null && result.Items.Any()) foreach (var i in result.Items) SubscriptionServiceCreditNetSuiteImportPropertyCalculator.AddProperties(i);

		return result;
	}

	public async Task<SubscriptionServiceCreditSummaryModel> HandleAsync(SubscriptionServiceCreditSummaryGetByIdQuery query, CancellationToken cancellationToken = default)
	{
		// The id is checked before parsing; a non-numeric id still makes long.Parse throw
		// FormatException, and one beyond the long range throws OverflowException.
		RequiredStringValidator.Validate(query.Id, nameof(query.Id));

		var chargifySubscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery { Id = long.Parse(query.Id) }, cancellationToken).ConfigureAwait(false);

		// The two remote calls run one after the other: the subscription first, then the credit
		// notes while the initializer is evaluated. A balance of 1250 cents divided by 100.0M
		// gives 12.50, keeping decimal precision.
		var model = new SubscriptionServiceCreditSummaryModel
		{
			Id = query.Id,
			SubscriptionLastModifiedDate = chargifySubscription.UpdatedAt,
			SubscriptionServiceCreditBalance = chargifySubscription.CreditBalanceInCents / 100.0M,
			CreditNotes = await GetAllSubscriptionCreditNotesAsync(query.Id, cancellationToken).ConfigureAwait(false),
		};

		return model;
	}

	/// <summary>
	/// Requests pages of up to 200 credit notes, each including applications, discounts, taxes,
	/// line items and refunds, and appends them in page order. An empty page does not end the loop;
	/// only a null continuation token does.
	/// </summary>
	private async Task<List<CreditNoteModel>> GetAllSubscriptionCreditNotesAsync(string subscriptionId, CancellationToken cancellationToken)
	{
		string? continuationToken = null;

		var subscriptionCreditNotes = new List<CreditNoteModel>();

		do
		{
			var query = new CreditNoteGetAllQuery
			{
				PageParameters = new PageParametersModel { MaxItemCount = 200, ContinuationToken = continuationToken },
				SubscriptionId = long.Parse(subscriptionId),
				Applications = true,
				Discounts = true,
				Taxes = true,
				LineItems = true,
				Refunds = true,
			};
			var result = await creditNoteWebClient.HandleAsync(query).ConfigureAwait(false);

			if (result.Items != null && result.Items.Any())
			{
				subscriptionCreditNotes.AddRange(result.Items);
			}

			if (result.ContinuationToken == null) break;

			// The token from this page is placed in the next request's page parameters.
			continuationToken = result.ContinuationToken;

		} while (true);

		return subscriptionCreditNotes;
	}
}
