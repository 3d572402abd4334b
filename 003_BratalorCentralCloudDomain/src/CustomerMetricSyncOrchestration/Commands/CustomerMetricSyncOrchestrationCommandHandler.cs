/*
 * Creates, terminates and runs time-boxed batches of an orchestration that copies each customer
 * metric's scan dates and counts onto the matching Salesforce account. Creation chooses either a
 * full run or an incremental run seeded from the last successful orchestration. Each process call
 * works through up to three stages in order: re-checking customer IDs that an earlier
 * orchestration could not find in Salesforce, finishing metric IDs left over from the previous
 * batch, and then paging through metrics modified on or after a date. Every stage stops once 20
 * minutes have elapsed and returns progress (counts, continuation token, unfinished IDs) that the
 * next call resumes from. Customer IDs that have no Salesforce account are merged into the
 * orchestration's extended record, and later batches read that record to skip them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries;
using Bratalor.Salesforce.Domain.Account;
using Bratalor.Salesforce.Domain.Account.Commands;
using Bratalor.Salesforce.Domain.Account.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;

public class CustomerMetricSyncOrchestrationCommandHandler : ICustomerMetricSyncOrchestrationCommandHandler
{
    /// <summary>
    /// Persists new orchestrations and terminates them.
    /// </summary>
    private readonly ICustomerMetricSyncOrchestrationRepository customerMetricSyncOrchestrationRepository;
    private readonly ICustomerMetricSyncOrchestrationQueryHandler customerMetricSyncOrchestrationQueryHandler;
    private readonly ICustomerMetricQueryHandler customerMetricQueryHandler;
    /// <summary>
    /// Receives the metric update for each customer's Salesforce account.
    /// </summary>
    private readonly IAccountWebClient salesforceAccountWebClient;
    private readonly ICustomerQueryHandler customerQueryHandler;
    /// <summary>
    /// The extended command and query handlers store and read the per-orchestration set of customer
    /// IDs that were not found in Salesforce.
    /// </summary>
    private readonly ICustomerMetricSyncOrchestrationExtendedCommandHandler customerMetricSyncOrchestrationExtendedCommandHandler;
    private readonly ICustomerMetricSyncOrchestrationExtendedQueryHandler customerMetricSyncOrchestrationExtendedQueryHandler;

    public CustomerMetricSyncOrchestrationCommandHandler(
        ICustomerMetricSyncOrchestrationRepository customerMetricSyncOrchestrationRepository,
        ICustomerMetricSyncOrchestrationQueryHandler customerMetricSyncOrchestrationQueryHandler,
        ICustomerMetricQueryHandler customerMetricQueryHandler,
        IAccountWebClient salesforceAccountWebClient,
        ICustomerQueryHandler customerQueryHandler,
        ICustomerMetricSyncOrchestrationExtendedCommandHandler customerMetricSyncOrchestrationExtendedCommandHandler,
        ICustomerMetricSyncOrchestrationExtendedQueryHandler customerMetricSyncOrchestrationExtendedQueryHandler)
    {
        this.customerMetricSyncOrchestrationRepository = customerMetricSyncOrchestrationRepository;
        this.customerMetricSyncOrchestrationQueryHandler = customerMetricSyncOrchestrationQueryHandler;
        this.customerMetricQueryHandler = customerMetricQueryHandler;
        this.salesforceAccountWebClient = salesforceAccountWebClient;
        this.customerQueryHandler = customerQueryHandler;
        this.customerMetricSyncOrchestrationExtendedCommandHandler = customerMetricSyncOrchestrationExtendedCommandHandler;
        this.customerMetricSyncOrchestrationExtendedQueryHandler = customerMetricSyncOrchestrationExtendedQueryHandler;
    }

    public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        // A fresh input model; its filters keep their defaults unless one of the branches below
        // sets them.
        var input = new CustomerMetricSyncOrchestrationInputModel();

        if (command.Request.Input.Full)
        {
            // Full sync: no filters
            input.CheckOnOrAfter = null;
            input.CheckForCustomerIdsNotFoundInSalesforceIn = null;
        }
        else
        {
            // Incremental sync: get last successful orchestration and apply filters
            await SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
        }

        // The repository stores the input and returns the created orchestration.
        return await customerMetricSyncOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        // Termination is passed straight to the repository with the caller's identifier and
        // reason.
        return await customerMetricSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Mutates the given input in place and returns nothing.
    /// </summary>
    private async Task SetIncrementalFiltersAsync(CustomerMetricSyncOrchestrationInputModel input, CancellationToken cancellationToken = default)
    {
        // Example: if the last successful run's Progress holds a LastCheckedLastModifiedDate of X,
        // this run checks metrics modified on or after X. If Progress or that date is null, it
        // reuses the last run's own CheckOnOrAfter. The not-found filter is set to the last run's
        // Id only when its Progress flag is true. When no successful run exists,
        // ObjectNotFoundException leaves both filters null, which is the same as a full sync.
        try
        {
            // Get the last successful orchestration
            var lastSuccessful = await customerMetricSyncOrchestrationQueryHandler.HandleAsync(
                new CustomerMetricSyncOrchestrationGetLastSuccessfulQuery(),
                cancellationToken).ConfigureAwait(false);

            // Use the CheckOnOrAfter from Progress (position tracking) or Input if no checks were done
            input.CheckOnOrAfter = lastSuccessful.Progress?.LastCheckedLastModifiedDate ?? lastSuccessful.Input?.CheckOnOrAfter;

            // Set filter for customer IDs not found in Salesforce (only if the flag is set)
            input.CheckForCustomerIdsNotFoundInSalesforceIn = lastSuccessful.Progress?.HasCustomerIdsNotFoundInSalesforce == true ? lastSuccessful.Id : null;
        }
        catch (ObjectNotFoundException)
        {
            // No previous orchestrations found, that's OK - leave filters as null
        }
    }

    /// <summary>
    /// One batch. A single stopwatch and cutoff are shared by all three stages, so time spent in an
    /// earlier stage shortens the later ones. Every early return hands back processResult as the
    /// state the next request resumes from.
    /// </summary>
    public async Task<CustomerMetricSyncOrchestrationProcessResultModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<CustomerMetricSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        var processResult = new CustomerMetricSyncOrchestrationProcessResultModel();
        var stopwatch = Stopwatch.StartNew();
        // The cutoff is checked only before each metric, so a batch can overrun by one Salesforce
        // update plus the final save.
        var cutoff = TimeSpan.FromMinutes(20);
        // Seeded from the request so that a return before paging starts still passes the caller's
        // token back unchanged.
        processResult.ContinuationToken = command.Request.ContinuationToken;

        // Stage one runs only when an earlier orchestration's ID is given and its check has not
        // already been marked finished.
        if (!string.IsNullOrEmpty(command.Request.CheckForCustomerIdsNotFoundInSalesforceIn) && !command.Request.FinishedCheckingForCustomerIdsNotFoundInSalesforce)
        {
            // Process customer IDs that were not found in Salesforce in a previous orchestration
            if (!await ProcessCustomerIdsNotFoundInSalesforceAsync(command, processResult, stopwatch, cutoff, cancellationToken).ConfigureAwait(false))
            {
                // Stage one timed out; the later stages wait for the next call.
                return processResult;
            }
        }
        else
        {
            // Carries the stage-one state forward, so the next request still knows whether stage
            // one is done and how far it got.
            processResult.FinishedCheckingForCustomerIdsNotFoundInSalesforce = command.Request.FinishedCheckingForCustomerIdsNotFoundInSalesforce;
            processResult.CustomerIdsNotFoundInSalesforceCheckedCount = command.Request.CustomerIdsNotFoundInSalesforceCheckedCount;
        }

        // Stage two finishes the IDs left from a page that timed out in the previous batch.
        if (command.Request.UnfinishedCustomerMetricIds != null && command.Request.UnfinishedCustomerMetricIds.Any())
        {
            // Process unfinished customer metric IDs
            if (!await ProcessUnfinishedCustomerMetricsAsync(command, processResult, stopwatch, cutoff, cancellationToken).ConfigureAwait(false))
            {
                return processResult;
            }
        }

        // Continue the paginated query unless the unfinished IDs were the last page
        if (command.Request.ContinuationToken != null || command.Request.UnfinishedCustomerMetricIds == null || !command.Request.UnfinishedCustomerMetricIds.Any())
        {
            // The boolean result is ignored; the token and unfinished IDs on processResult show
            // whether work remains. If paging timed out on its final page, the token returned is
            // null while unfinished IDs are set. The next call then finishes those IDs and skips
            // paging. A null token with no unfinished IDs starts paging from the first page.
            await ProcessWithContinuationTokenAsync(command, processResult, stopwatch, cutoff, cancellationToken).ConfigureAwait(false);
        }

        return processResult;
    }

    /// <summary>
    /// Returns the IDs already recorded as not found in Salesforce for this orchestration, or an
    /// empty set when it has no extended record or the record's list is empty.
    /// </summary>
    private async Task<HashSet<string>> GetAlreadyProcessedIdsAsync(string orchestrationId, CancellationToken cancellationToken)
    {
        var alreadyProcessedIds = new HashSet<string>();
        try
        {
            var currentExtended = await customerMetricSyncOrchestrationExtendedQueryHandler.HandleAsync(
                new CustomerMetricSyncOrchestrationExtendedGetByIdQuery { Id = orchestrationId },
                cancellationToken).ConfigureAwait(false);

            if (!currentExtended.CustomerIdsNotFoundInSalesforce.IsNullOrEmpty())
            {
                alreadyProcessedIds.UnionWith(currentExtended.CustomerIdsNotFoundInSalesforce!);
            }
        }
        catch (ObjectNotFoundException)
        {
            // No extended record, that's fine
        }
        return alreadyProcessedIds;
    }

    /// <summary>
    /// Stage one. It re-checks the IDs stored in an earlier orchestration's extended record,
    /// identified by CheckForCustomerIdsNotFoundInSalesforceIn, and returns false only on timeout.
    /// The IDs are looked up as metric IDs and then used as customer IDs, because
    /// UpdateSalesforceAccountAsync searches by customerMetric.Id.
    /// </summary>
    private async Task<bool> ProcessCustomerIdsNotFoundInSalesforceAsync(
        CustomerMetricSyncOrchestrationCommand<CustomerMetricSyncOrchestrationProcessRequest> command,
        CustomerMetricSyncOrchestrationProcessResultModel processResult,
        Stopwatch stopwatch,
        TimeSpan cutoff,
        CancellationToken cancellationToken)
    {
        // Get the customer IDs from the previous orchestration's extended document
        var extendedDocument = await customerMetricSyncOrchestrationExtendedQueryHandler.HandleAsync(
            new CustomerMetricSyncOrchestrationExtendedGetByIdQuery { Id = command.Request.CheckForCustomerIdsNotFoundInSalesforceIn! },
            cancellationToken).ConfigureAwait(false);

        // Nothing to re-check, so the stage counts as finished.
        if (extendedDocument.CustomerIdsNotFoundInSalesforce.IsNullOrEmpty())
        {
            processResult.FinishedCheckingForCustomerIdsNotFoundInSalesforce = true;
            return true;
        }

        // Query CustomerMetric by IDs
        var customerMetrics = (await customerMetricQueryHandler.HandleAsync(new CustomerMetricGetAllQuery
        {
            Paged = false,
            Ids = extendedDocument.CustomerIdsNotFoundInSalesforce
        }).ConfigureAwait(false)).Items;

        // None of the listed IDs still has a metric, so there is nothing to push.
        if (customerMetrics == null || !customerMetrics.Any())
        {
            processResult.FinishedCheckingForCustomerIdsNotFoundInSalesforce = true;
            return true;
        }

        var customerIdsNotInSalesforce = new HashSet<string>();
        var unfinishedCustomerMetricIds = new HashSet<string>(customerMetrics.Select(item => item.Id));
        // Metric IDs must be unique: ToDictionary throws ArgumentException on a duplicate key.
        var customerMetricDictionary = customerMetrics.ToDictionary(d => d.Id);

        // A list gives fixed indexing, so the checked count can serve as a resume position across
        // calls.
        var customerIdsNotFoundInSalesforceList = extendedDocument.CustomerIdsNotFoundInSalesforce.ToList();

        // Starts at the position carried in the request, which is 0 on the first call.
        for (int index = command.Request.CustomerIdsNotFoundInSalesforceCheckedCount; index < customerIdsNotFoundInSalesforceList.Count; index++)
        {
            // On timeout, IDs still missing from Salesforce are saved under the current
            // orchestration, not the earlier one, before the stage reports that it is unfinished.
            if (stopwatch.Elapsed > cutoff)
            {
                processResult.FinishedCheckingForCustomerIdsNotFoundInSalesforce = false;
                await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
                return false;
            }

            var customerId = customerIdsNotFoundInSalesforceList[index];
            // IDs that have no metric are passed over without any Salesforce call.
            if (customerMetricDictionary.ContainsKey(customerId))
            {
                var customerMetric = customerMetricDictionary[customerId];
                await ProcessCustomerMetricAsync(customerMetric, processResult, unfinishedCustomerMetricIds, customerIdsNotInSalesforce, cancellationToken).ConfigureAwait(false);
            }
            
            // Records the index of the ID just checked; the next request passes it back as its
            // starting index.
            processResult.CustomerIdsNotFoundInSalesforceCheckedCount = index;
        }

        // The save comes before the stage is marked finished, so a failing save leaves the flag
        // unset.
        await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
        processResult.FinishedCheckingForCustomerIdsNotFoundInSalesforce = true;
        return true;
    }

    /// <summary>
    /// Handles one metric. It is removed from the pending set whatever the outcome, then counted as
    /// Updated, or as Skipped with its ID queued as not found. Exceptions other than
    /// ObjectNotFoundException propagate and end the batch without saving the queued IDs.
    /// </summary>
    private async Task ProcessCustomerMetricAsync(
        CustomerMetricModel customerMetric,
        CustomerMetricSyncOrchestrationProcessResultModel processResult,
        HashSet<string> unfinishedCustomerMetricIds,
        HashSet<string> customerIdsNotInSalesforce,
        CancellationToken cancellationToken)
    {
        var updated = await UpdateSalesforceAccountAsync(customerMetric, cancellationToken).ConfigureAwait(false);
        unfinishedCustomerMetricIds.Remove(customerMetric.Id);

        if (updated)
        {
            processResult.Updated++;
        }
        else
        {
            processResult.Skipped++;
            customerIdsNotInSalesforce.Add(customerMetric.Id);
        }
    }

    /// <summary>
    /// Stage two. It returns false only on timeout, leaving the still-pending IDs on processResult.
    /// </summary>
    private async Task<bool> ProcessUnfinishedCustomerMetricsAsync(
        CustomerMetricSyncOrchestrationCommand<CustomerMetricSyncOrchestrationProcessRequest> command,
        CustomerMetricSyncOrchestrationProcessResultModel processResult,
        Stopwatch stopwatch,
        TimeSpan cutoff,
        CancellationToken cancellationToken)
    {
        // Covers both a null list and an empty one.
        if (command.Request.UnfinishedCustomerMetricIds.IsNullOrEmpty())
        {
            return true;
        }

        // Filter out already processed IDs
        var alreadyProcessedIds = await GetAlreadyProcessedIdsAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
        // Example: unfinished {a, b, c} with {b} already recorded as not found leaves {a, c} to
        // process.
        var unfinishedIdsToProcess = new HashSet<string>(command.Request.UnfinishedCustomerMetricIds!);
        unfinishedIdsToProcess.ExceptWith(alreadyProcessedIds);

        // Every leftover ID was already handled earlier in this orchestration.
        if (unfinishedIdsToProcess.IsNullOrEmpty())
        {
            return true;
        }

        // Query CustomerMetric by IDs
        var customerMetrics = (await customerMetricQueryHandler.HandleAsync(new CustomerMetricGetAllQuery
        {
            Paged = false,
            Ids = unfinishedIdsToProcess.ToList()
        }).ConfigureAwait(false)).Items;

        // None of the remaining IDs has a metric any more.
        if (customerMetrics == null || !customerMetrics.Any())
        {
            return true;
        }

        var customerIdsNotInSalesforce = new HashSet<string>();
        // Holds only IDs that returned a metric; requested IDs without one are not carried into a
        // later batch.
        var unfinishedCustomerMetricIds = new HashSet<string>(customerMetrics.Select(item => item.Id));

        foreach (var customerMetric in customerMetrics)
        {
            // Saves what was found so far and hands the rest back as the new unfinished set for
            // the next call.
            if (stopwatch.Elapsed > cutoff)
            {
                await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
                processResult.UnfinishedCustomerMetricIds = unfinishedCustomerMetricIds;
                return false;
            }

            await ProcessCustomerMetricAsync(customerMetric, processResult, unfinishedCustomerMetricIds, customerIdsNotInSalesforce, cancellationToken).ConfigureAwait(false);
            // Progress advances as each metric completes, in whatever order the query returned
            // them.
            processResult.LastCheckedLastModifiedDate = customerMetric.AggregateInfo.LastModifiedDate;
        }

        // Saved once per stage, not once per metric, to limit writes to the extended record.
        await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Stage three. It pages through metrics modified on or after CheckOnOrAfter, 100 per page,
    /// starting at the request's token. It returns false on timeout and true after the last page.
    /// </summary>
    private async Task<bool> ProcessWithContinuationTokenAsync(CustomerMetricSyncOrchestrationCommand<CustomerMetricSyncOrchestrationProcessRequest> command,
        CustomerMetricSyncOrchestrationProcessResultModel processResult,
        Stopwatch stopwatch,
        TimeSpan cutoff,
        CancellationToken cancellationToken)
    {
        var continuationToken = command.Request.ContinuationToken;
        // Collects not-found IDs across every page of this call, so they are saved once at the end
        // or on timeout.
        var customerIdsNotInSalesforce = new HashSet<string>();

        // Get already processed IDs for resumed orchestrations
        var alreadyProcessedIds = await GetAlreadyProcessedIdsAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

        // The loop ends only through one of the two returns.
        while (true)
        {
            var result = await customerMetricQueryHandler.HandleAsync(new CustomerMetricGetAllQuery
            {
                ModifiedOnOrAfter = command.Request.CheckOnOrAfter,
                PageParameters = new PageParametersModel { MaxItemCount = 100, ContinuationToken = continuationToken }
            }).ConfigureAwait(false);

            // An empty page is still followed by the token check, so paging can continue past it.
            if (result != null && result.Items.Any())
            {
                // The pending set for this page only. Skipped IDs stay in it, so on timeout they
                // come back as unfinished, and stage two's ExceptWith filters them out again.
                var unfinishedCustomerMetricIds = new HashSet<string>(result.Items.Select(item => item.Id));

                foreach (var customerMetric in result.Items)
                {
                    if (stopwatch.Elapsed > cutoff)
                    {
                        await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
                        processResult.UnfinishedCustomerMetricIds = unfinishedCustomerMetricIds;
                        // This token points past the current page, so the next call finishes the
                        // page through stage two and then resumes after it.
                        processResult.ContinuationToken = result.ContinuationToken;
                        return false;
                    }

                    // IDs already recorded as not found in this orchestration were handled in an
                    // earlier batch.
                    if (alreadyProcessedIds.Contains(customerMetric.Id))
                    {
                        continue;
                    }

                    await ProcessCustomerMetricAsync(customerMetric, processResult, unfinishedCustomerMetricIds, customerIdsNotInSalesforce, cancellationToken).ConfigureAwait(false);
                    processResult.LastCheckedLastModifiedDate = customerMetric.AggregateInfo.LastModifiedDate;
                }
            }

            // A null token marks the final page.
            if (result.ContinuationToken == null)
            {
                await SaveCustomerIdsNotFoundInSalesforceAsync(command.Identifier.Id, customerIdsNotInSalesforce, processResult).ConfigureAwait(false);
                processResult.ContinuationToken = null;
                return true;
            }

            // Moves on to the next page within the same call.
            continuationToken = result.ContinuationToken;
        }
    }

    /// <summary>
    /// Merges the new not-found IDs with those already stored for the orchestration, writes the
    /// union through an add-or-change request, and sets HasCustomerIdsNotFoundInSalesforce on the
    /// result.
    /// </summary>
    private async Task SaveCustomerIdsNotFoundInSalesforceAsync(string orchestrationId, HashSet<string> customerIdsNotInSalesforce, CustomerMetricSyncOrchestrationProcessResultModel processResult)
    {
        // Validation runs before the empty check, so an invalid ID throws even when there is
        // nothing to save.
        RequiredStringValidator.Validate(orchestrationId, nameof(orchestrationId));

        // With nothing new there is no read or write, and the flag is left as it is.
        if (customerIdsNotInSalesforce.IsNullOrEmpty())
        {
            return;
        }

        CustomerMetricSyncOrchestrationExtendedModel? currentExtended;
        try
        {
            currentExtended = await customerMetricSyncOrchestrationExtendedQueryHandler.HandleAsync(
                new CustomerMetricSyncOrchestrationExtendedGetByIdQuery { Id = orchestrationId }).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // No record yet, so the write creates one holding only the new IDs.
            currentExtended = null;
        }

        // Example: stored {a, b} plus new {b, c} writes {a, b, c}, so repeated saves within one
        // orchestration never drop earlier IDs.
        var allCustomerIdsNotFound = new HashSet<string>(customerIdsNotInSalesforce);
        if (currentExtended != null && !currentExtended.CustomerIdsNotFoundInSalesforce.IsNullOrEmpty())
        {
            allCustomerIdsNotFound.UnionWith(currentExtended.CustomerIdsNotFoundInSalesforce);
        }

        await customerMetricSyncOrchestrationExtendedCommandHandler.HandleAsync(
            new CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedAddOrChangeRequest>(
                new CustomerMetricSyncOrchestrationExtendedIdentifier { Id = orchestrationId },
                new CustomerMetricSyncOrchestrationExtendedAddOrChangeRequest { CustomerIdsNotFoundInSalesforce = allCustomerIdsNotFound })).ConfigureAwait(false);

        // Set only after the write succeeds.
        processResult.HasCustomerIdsNotFoundInSalesforce = true;
    }

    /// <summary>
    /// Looks up the Salesforce account for the customer whose ID equals the metric's ID and pushes
    /// the metrics to it. It returns true on success, and false when either call throws
    /// ObjectNotFoundException.
    /// </summary>
    private async Task<bool> UpdateSalesforceAccountAsync(CustomerMetricModel customerMetric, CancellationToken cancellationToken)
    {
        try
        {
            var customer = await customerQueryHandler.HandleAsync(new CustomerGetSalesforceAccountWithCustomerIdQuery
            {
                CustomerId = customerMetric.Id
            }, cancellationToken).ConfigureAwait(false);

            // Any missing product section gives null dates and a zero count; for example, a null
            // ProMetrics zeroes all five of the Pro products.
            var updateMetricsRequest = new AccountUpdateMetricsRequest
            {
                FirstScanDateBalance = customerMetric.ProMetrics?.Balance?.FirstScanDate,
                LatestScanDateBalance = customerMetric.ProMetrics?.Balance?.LastScanDate,
                ScanCountBalance = customerMetric.ProMetrics?.Balance?.ScanCount ?? 0,
                FirstScanDateCompass5 = customerMetric.ProMetrics?.Compass5?.FirstScanDate,
                LatestScanDateCompass5 = customerMetric.ProMetrics?.Compass5?.LastScanDate,
                ScanCountCompass5 = customerMetric.ProMetrics?.Compass5?.ScanCount ?? 0,
                FirstScanDateSelect = customerMetric.ProMetrics?.Select?.FirstScanDate,
                LatestScanDateSelect = customerMetric.ProMetrics?.Select?.LastScanDate,
                ScanCountSelect = customerMetric.ProMetrics?.Select?.ScanCount ?? 0,
                FirstScanDateElite = customerMetric.ProMetrics?.Elite?.FirstScanDate,
                LatestScanDateElite = customerMetric.ProMetrics?.Elite?.LastScanDate,
                ScanCountElite = customerMetric.ProMetrics?.Elite?.ScanCount ?? 0,
                FirstScanDateEvox = customerMetric.ProMetrics?.Evox?.FirstScanDate,
                LatestScanDateEvox = customerMetric.ProMetrics?.Evox?.LastScanDate,
                ScanCountEvox = customerMetric.ProMetrics?.Evox?.ScanCount ?? 0,
                FirstScanDateCompass2 = customerMetric.Compass2Metrics?.FirstScanDate,
                LatestScanDateCompass2 = customerMetric.Compass2Metrics?.LastScanDate,
                ScanCountCompass2 = customerMetric.Compass2Metrics?.ScanCount ?? 0,
                FirstScanDateLink = customerMetric.LucidMetrics?.FirstScanDate,
                LatestScanDateLink = customerMetric.LucidMetrics?.LastScanDate,
                ScanCountLink = customerMetric.LucidMetrics?.ScanCount ?? 0
            };

            // The account is addressed by the Id returned from the customer lookup, not by the
            // metric's ID.
            var account = new AccountCommand<AccountUpdateMetricsRequest>(
                new AccountIdentifier(customer.Id),
                updateMetricsRequest);

            await salesforceAccountWebClient.HandleAsync(account, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (ObjectNotFoundException) { }
        // Reached only through the ObjectNotFoundException catch, which the caller counts as
        // Skipped.
        return false; // Customer couldn't be found
    }
}
