/*
 * Creates, rewinds and terminates cache orchestrations, and runs the timed work that copies
 * customers with metadata into the cache repository. Creating an orchestration always seeds a date
 * window that runs from a fixed earliest date up to now. A non-full run then moves the start of
 * that window using the progress the last orchestration recorded. Processing pages through
 * customers modified inside the requested window, oldest first, and stores each one unless an
 * equal cached copy exists. Each processing call stops after about twenty minutes and returns
 * remaining ids, a continuation token and the newest modified date seen, which the caller feeds
 * into the next request to resume.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Queries;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;

/// <summary>
/// Handlers keep no mutable state between calls; all progress travels in the request and in the
/// returned result model.
/// </summary>
public class CacheOrchestrationCommandHandler : ICacheOrchestrationCommandHandler
{
    /// <summary>
    /// Stores and reloads orchestration records; create, rewind and terminate hand their work
    /// straight to it.
    /// </summary>
    private readonly ICacheOrchestrationRepository cacheOrchestrationRepository;
    private readonly ICacheOrchestrationQueryHandler cacheOrchestrationQueryHandler;
    /// <summary>
    /// Serves both live customer reads and the batched lookups of cached copies by id.
    /// </summary>
    private readonly ICustomerQueryHandler customerQueryHandler;
    /// <summary>
    /// Receives the inserts and the load-apply-update writes that CacheCustomerAsync performs for
    /// each changed customer.
    /// </summary>
    private readonly ICachedCustomerWithMetadataRepository cachedCustomerWithMetadataRepository;

    public CacheOrchestrationCommandHandler(
        // @formatter:wrap_chained_method_calls chop_always
        ICacheOrchestrationRepository cacheOrchestrationRepository,
        ICacheOrchestrationQueryHandler cacheOrchestrationQueryHandler,
        ICustomerQueryHandler customerQueryHandler,
        ICachedCustomerWithMetadataRepository cachedCustomerWithMetadataRepository
        // @formatter:wrap_chained_method_calls restore
    )
    {
        this.cacheOrchestrationRepository = cacheOrchestrationRepository;
        this.cacheOrchestrationQueryHandler = cacheOrchestrationQueryHandler;
        this.customerQueryHandler = customerQueryHandler;
        this.cachedCustomerWithMetadataRepository = cachedCustomerWithMetadataRepository;
    }

    /// <summary>
    /// Builds the input for a new orchestration. Default filters must be set first, because the
    /// incremental step writes into the CustomerWithMetadata entity that they create; a full run
    /// keeps the default window unchanged.
    /// </summary>
    public async Task<CacheOrchestrationModel> HandleAsync(
        // @formatter:wrap_chained_method_calls chop_always
        CacheOrchestrationCommand<OrchestrationCreateRequest<CacheOrchestrationCreateInputModel>> command,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        var input = new CacheOrchestrationInputModel();

        // Set input filters used by the cache rebuilds, if needed
        SetDefaultFilters(input);

        // Set default input filters for incremental updates, if needed
        if (!command.Request.Input!.Full)
        {
            // Only CheckOnOrAfter can change here; CheckOnOrBefore stays at the normalized current
            // time.
            await SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
        }

        return await cacheOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The lower bound is a fixed UTC date, so a full run re-checks every customer modified since
    /// then; the upper bound is the current UTC time passed through the same normalizer used for
    /// the later comparisons.
    /// </summary>
    private void SetDefaultFilters(CacheOrchestrationInputModel input)
    {   input.CustomerWithMetadata = new CacheOrchestrationInputEntityModel
        {
            CheckOnOrBefore = ChargifyTimestampNormalizer.Normalize(DateTime.UtcNow),
            CheckOnOrAfter = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc),
        };
    }

    public async Task<CacheOrchestrationModel> HandleAsync(
        // @formatter:wrap_chained_method_calls chop_always
        CacheOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        // Rewind passes only the identifier and reason on to the repository; no input is rebuilt.
        return await cacheOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CacheOrchestrationModel> HandleAsync(
        // @formatter:wrap_chained_method_calls chop_always
        CacheOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        // Termination likewise hands the identifier and reason straight to the repository.
        return await cacheOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Derives the incremental start from the most recent orchestration. When that query throws
    /// ObjectNotFoundException, the exception is swallowed and the default window from
    /// SetDefaultFilters stays in place, so the first incremental run covers the same range as a
    /// full one.
    /// </summary>
    private async Task SetIncrementalFiltersAsync(
        // @formatter:wrap_chained_method_calls chop_always
        CacheOrchestrationInputModel input,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        try
        {
            // AggregateInfo is assumed present, while Input and Progress may be null and are
            // passed on as null.
            var lastOrchestrationModel = await cacheOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);

            SetEntityIncrementalFilters(
                // @formatter:wrap_chained_method_calls chop_always
                lastCreatedDate: lastOrchestrationModel.AggregateInfo!.CreatedDate,
                lastInputEntity: lastOrchestrationModel.Input?.CustomerWithMetadata,
                lastProgressEntity: lastOrchestrationModel.Progress?.CustomerWithMetadata,
                inputEntity: input.CustomerWithMetadata!
                // @formatter:wrap_chained_method_calls restore
            );
        }
        catch (ObjectNotFoundException)
        {
        }
    }

    /// <summary>
    /// Chooses the new CheckOnOrAfter. Recorded progress wins over the previous input; with
    /// neither, the default lower bound is kept.
    /// </summary>
    private void SetEntityIncrementalFilters(
        // @formatter:wrap_chained_method_calls chop_always
        DateTime lastCreatedDate,
        CacheOrchestrationInputEntityModel? lastInputEntity,
        CacheOrchestrationProgressEntityModel? lastProgressEntity,
        CacheOrchestrationInputEntityModel inputEntity
        // @formatter:wrap_chained_method_calls restore
    )
    {
        // Example: if the last progress checked everything up to 10:00:00, the start becomes
        // 10:00:01 after normalizing.
        if (lastProgressEntity != null && lastProgressEntity.CheckedAllOnOrBefore != null)
        {
            // Normalize and increment by 1 second
            inputEntity.CheckOnOrAfter = ChargifyTimestampNormalizer.Normalize(lastProgressEntity.CheckedAllOnOrBefore!.Value).AddSeconds(1);
            // The cutoff is thirty minutes before the last orchestration was created, so a
            // creation at 10:20 gives 09:50. It is raised to the latest processed modified date
            // when that is later, for example 09:55.
            var cutoffDateTime = ChargifyTimestampNormalizer.Normalize(lastCreatedDate.AddMinutes(-30));
            if (lastProgressEntity != null && lastProgressEntity.LatestProcessedLastModifiedDate != null)
            {
                if (cutoffDateTime < lastProgressEntity.LatestProcessedLastModifiedDate.Value)
                {
                    cutoffDateTime = lastProgressEntity.LatestProcessedLastModifiedDate.Value;
                }
            }
            
            // With the numbers above, 10:00:01 is later than the 09:55 cutoff, so the start moves
            // back to 09:55 and the new run overlaps the end of the previous one instead of
            // leaving a gap.
            if (inputEntity.CheckOnOrAfter > cutoffDateTime)
            {
                // Moving the start earlier only causes re-checks, because CacheCustomerAsync skips
                // customers whose cached copy is equal.
                inputEntity.CheckOnOrAfter = cutoffDateTime;
            }
        }
        else if (lastInputEntity != null && lastInputEntity.CheckOnOrAfter != null)
        {
            // Use the last input CheckOnOrAfter, since it may a gap
            inputEntity.CheckOnOrAfter = ChargifyTimestampNormalizer.Normalize(lastInputEntity.CheckOnOrAfter);
        }
    }

    /// <summary>
    /// Processes one slice of a cache run. It first retries ids left unfinished by a previous
    /// slice, then pages through the date window starting from the continuation token. Every return
    /// fills UnfinishedIds, CheckedAllOnOrBefore, ContinuationToken, HasMore and
    /// LatestProcessedLastModifiedDate, so the caller can build the next request from the result.
    /// </summary>
    public async Task<CacheOrchestrationProcessResultModel> HandleAsync(
        // @formatter:wrap_chained_method_calls chop_always
        CacheOrchestrationCommand<CacheOrchestrationProcessRequest> command,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        // Validate input
        RequiredStringValidator.Validate(command.Request.Entity, "Entity");
        // Only the CustomerWithMetadata entity is supported; any other name is reported as not
        // found rather than as invalid.
        if (command.Request.Entity != "CustomerWithMetadata")
        {
            throw new ObjectNotFoundException($"Caching entity {command.Request.Entity} not found");
        }

        var processResult = new CacheOrchestrationProcessResultModel
        {
            Entity = command.Request.Entity,
        };
        // The stopwatch covers both the retry pass and the paging, so time spent on retries
        // shortens the paging budget.
        var stopwatch = Stopwatch.StartNew();
        // The limit is checked before each customer and not during one, so a call can run past
        // twenty minutes by the time one read-and-store takes.
        var cutoff = TimeSpan.FromMinutes(20);

        // Set the pagination filters for incremental date ranges instead of one day at a time, which may get overwhelmed on busy seasons
        // This is not the continuation token, which is for pages that exceeded the 1000 item limit or the 4MB payload limit
        var checkOnOrBefore = command.Request.CheckOnOrBefore;
        // Equal bounds are allowed and give a single-instant window.
        if (command.Request.CheckOnOrBefore < command.Request.CheckOnOrAfter)
        {
            throw new InvalidOperationException("CheckOnOrBefore cannot be less than CheckOnOrAfter");
        }

        // Example: a window from day 0 to day 60 is longer than 31 days, so this call covers only
        // day 0 to day 30 and reports HasMore. A window of exactly 31 days stays whole, because
        // the test is strictly greater than.
        if (command.Request.CheckOnOrBefore - command.Request.CheckOnOrAfter > TimeSpan.FromDays(31))
        {
            // Set a month range instead
            checkOnOrBefore = command.Request.CheckOnOrAfter.AddDays(30);
        }

        // Set the last modified date
        var latestProcessedLastModifiedDate = command.Request.LatestProcessedLastModifiedDate;

        // These are ids handed back when an earlier call timed out; they are re-read one by one
        // before any paging resumes.
        if (command.Request.UnfinishedIds != null && command.Request.UnfinishedIds.Any())
        {
            // Filter entities by ids
            var unfinishedIds = new HashSet<string>(command.Request.UnfinishedIds);
            // One unpaged lookup fetches all existing cached copies for these ids at once, instead
            // of one read per customer.
            var cachedCustomerWithMetadataPagedResult = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadataGetAllQuery
            {
                Ids = unfinishedIds,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false);
            // When the lookup returns null Items, the dictionary is empty, and each id is then
            // inserted as a new cached entry rather than compared.
            var cachedCustomerWithMetadataDictionary = cachedCustomerWithMetadataPagedResult.Items?.ToDictionary(i => i.Id) ?? new Dictionary<string, CachedCustomerWithMetadataModel>();
            // The loop walks the request's list while the set shrinks as each customer is stored,
            // so the set always holds the ids still to do.
            foreach (var id in command.Request.UnfinishedIds)
            {
                // Set the progress to be retrieved on the next pass
                if (stopwatch.Elapsed > cutoff)
                {
                    // On timeout the remaining ids are handed back and CheckedAllOnOrBefore is
                    // held at the window start, so nothing in the window is marked complete.
                    processResult.UnfinishedIds = unfinishedIds.ToList();
                    processResult.CheckedAllOnOrBefore = command.Request.CheckOnOrAfter;
                    // The request's own token is returned unchanged, since paging has not started
                    // in this call.
                    processResult.ContinuationToken = command.Request.ContinuationToken;
                    processResult.LatestProcessedLastModifiedDate = latestProcessedLastModifiedDate;
                    processResult.HasMore = true;
                    return processResult;
                }

                // Each retried id is read live one at a time; exceptions from this query are not
                // caught here and end the call.
                var customerWithMetadata = await customerQueryHandler.HandleAsync(new Customer.Queries.CustomerGetByIdWithMetadataQuery
                {
                    Id = id,
                }, cancellationToken).ConfigureAwait(false);

                // Get the cached customer to compare with
                var cachedCustomerWithMetadata = cachedCustomerWithMetadataDictionary.GetValueOrDefault(id);

                // Cache the processed customer
                await CacheCustomerAsync(
                    // @formatter:wrap_chained_method_calls chop_always
                    customerWithMetadata: customerWithMetadata,
                    cachedCustomerWithMetadata: cachedCustomerWithMetadata,
                    processResult: processResult,
                    cancellationToken: cancellationToken
                    // @formatter:wrap_chained_method_calls restore
                ).ConfigureAwait(false);

                // Update the latest last modified date
                if (latestProcessedLastModifiedDate == null || customerWithMetadata.Customer.AggregateInfo!.LastModifiedDate > latestProcessedLastModifiedDate.Value)
                {
                    // The value starts from the request's date, so this keeps the maximum
                    // last-modified date seen across all calls of the run.
                    latestProcessedLastModifiedDate = customerWithMetadata.Customer.AggregateInfo!.LastModifiedDate;
                }

                // The id is removed only after the customer has been cached, so the set handed
                // back on timeout never drops an unstored id.
                unfinishedIds.Remove(customerWithMetadata.Customer.Id);
            }

            // Without a continuation token, the retried ids were the only work left in this
            // window, so the window counts as done. With a token, the method falls through and
            // resumes paging from it.
            if (command.Request.ContinuationToken == null)
            {
                processResult.UnfinishedIds = null;
                processResult.CheckedAllOnOrBefore = checkOnOrBefore;
                processResult.ContinuationToken = null;
                // HasMore is true only when the window was clamped to thirty days, telling the
                // caller to continue from CheckedAllOnOrBefore.
                processResult.HasMore = checkOnOrBefore != command.Request.CheckOnOrBefore;
                processResult.LatestProcessedLastModifiedDate = latestProcessedLastModifiedDate;
                return processResult;
            }
        }

        // Starts at the request's token, or at null for the first page of the window.
        var continuationToken = command.Request.ContinuationToken;
        while (true)
        {
            // Fetches pages of at most 100 customers whose LastModifiedAt lies inside the window,
            // which may have been clamped, sorted oldest first.
            var customersWithMetadata = await customerQueryHandler.HandleAsync(new CustomerGetAllWithMetadataQuery
            {
                Query = new Customer.Queries.CustomerGetAllQuery
                {
                    DateOnOrAfter = command.Request.CheckOnOrAfter,
                    DateOnOrBefore = checkOnOrBefore,
                    DateField = Chargify.Domain.Common.Models.DateFieldEnum.LastModifiedAt,
                    SortDirection = Common.Models.SortDirectionEnum.Asc,
                    PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100,
                    },
                },
            }, cancellationToken).ConfigureAwait(false);

            // An empty page skips processing but still goes through the token check below.
            if (customersWithMetadata != null && customersWithMetadata.Items!.Any())
            {
                // Filter entities by ids
                var unfinishedIds = new HashSet<string>(customersWithMetadata.Items!.Select(i => i.Customer.Id));
                // Same batched lookup of cached copies as in the retry path, keyed by the customer
                // ids on this page.
                var cachedCustomerWithMetadataPagedResult = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadataGetAllQuery
                {
                    Ids = unfinishedIds,
                    Paged = false,
                }, cancellationToken).ConfigureAwait(false);
                var cachedCustomerWithMetadataDictionary = cachedCustomerWithMetadataPagedResult.Items?.ToDictionary(i => i.Id) ?? new Dictionary<string, CachedCustomerWithMetadataModel>();
                foreach (var customerWithMetadata in customersWithMetadata.Items!)
                {
                    // Set the progress to be retrieved on the next pass
                    if (stopwatch.Elapsed > cutoff)
                    {
                        // On timeout the rest of this page goes back as unfinished ids together
                        // with the token for the next page. The next call finishes this page
                        // through the retry path and then pages on from that token.
                        processResult.UnfinishedIds = unfinishedIds.ToList();
                        processResult.CheckedAllOnOrBefore = command.Request.CheckOnOrAfter;
                        processResult.ContinuationToken = customersWithMetadata.ContinuationToken; // Current continuation token
                        processResult.HasMore = true;
                        processResult.LatestProcessedLastModifiedDate = latestProcessedLastModifiedDate;
                        return processResult;
                    }

                    // Get the cached customer to compare with
                    var cachedCustomerWithMetadata = cachedCustomerWithMetadataDictionary.GetValueOrDefault(customerWithMetadata.Customer.Id);

                    // Cache the processed customer
                    await CacheCustomerAsync(
                        // @formatter:wrap_chained_method_calls chop_always
                        customerWithMetadata: customerWithMetadata,
                        cachedCustomerWithMetadata: cachedCustomerWithMetadata,
                        processResult: processResult,
                        cancellationToken: cancellationToken
                        // @formatter:wrap_chained_method_calls restore
                    ).ConfigureAwait(false);

                    // Update the latest last modified date
                    if (latestProcessedLastModifiedDate == null || customerWithMetadata.Customer.AggregateInfo!.LastModifiedDate > latestProcessedLastModifiedDate.Value)
                    {
                        latestProcessedLastModifiedDate = customerWithMetadata.Customer.AggregateInfo!.LastModifiedDate;
                    }
                    
                    // Removing the id only after storing keeps the unfinished set accurate if the
                    // next iteration times out.
                    unfinishedIds.Remove(customerWithMetadata.Customer.Id);
                }
            }

            // A null token means the whole window has been read, so CheckedAllOnOrBefore becomes
            // the end of the window, clamped or not.
            if (customersWithMetadata!.ContinuationToken == null)
            {
                processResult.UnfinishedIds = null;
                processResult.CheckedAllOnOrBefore = checkOnOrBefore;
                processResult.ContinuationToken = null;
                processResult.HasMore = checkOnOrBefore != command.Request.CheckOnOrBefore;
                processResult.LatestProcessedLastModifiedDate = latestProcessedLastModifiedDate;
                return processResult;
            }

            // Moves on to the next page within the same call while time remains.
            continuationToken = customersWithMetadata.ContinuationToken;
        }
    }

    /// <summary>
    /// Stores one customer in the cache and updates the result counters. An equal cached copy only
    /// increments SkippedCount. Otherwise a new aggregate is inserted, or the existing one is
    /// loaded, changed and updated, and CompletedCount is incremented.
    /// </summary>
    private async Task CacheCustomerAsync(
        // @formatter:wrap_chained_method_calls chop_always
        Customer.Models.CustomerWithMetadataModel customerWithMetadata,
        CachedCustomerWithMetadata.Models.CachedCustomerWithMetadataModel? cachedCustomerWithMetadata,
        CacheOrchestrationProcessResultModel processResult,
        CancellationToken cancellationToken = default
        // @formatter:wrap_chained_method_calls restore
    )
    {
        if (customerWithMetadata == null)
        {
            throw new ArgumentNullException();
        }

        if (cachedCustomerWithMetadata != null)
        {
            // Equality compares the JSON form of the cached model with the live customer with
            // metadata.
            var areEqual = ObjectEqualityCheckerWithJson.AreEqual(cachedCustomerWithMetadata.Model, customerWithMetadata);
            if (areEqual)
            {
                processResult.SkippedCount++;
                return;
            }
        }

        if (cachedCustomerWithMetadata == null)
        {
            var request = new CachedAggregate.Commands.Requests.CachedAggregateAddRequest<Customer.Models.CustomerWithMetadataModel>
            {
                Model = customerWithMetadata,
            };
            // The cache aggregate's id is the customer's id, so each customer maps to one cached
            // entry.
            var aggregate = new CachedCustomerWithMetadata.Aggregate.CachedCustomerWithMetadataAggregate(new CachedCustomerWithMetadata.Commands.CachedCustomerWithMetadataIdentifier(customerWithMetadata.Customer.Id), request);
            await cachedCustomerWithMetadataRepository.InsertAsync(
                // @formatter:wrap_chained_method_calls chop_always
                aggregate: aggregate,
                cancellationToken: cancellationToken
                // @formatter:wrap_chained_method_calls restore
            ).ConfigureAwait(false);
        }
        else
        {
            var request = new CachedAggregate.Commands.Requests.CachedAggregateChangeRequest<Customer.Models.CustomerWithMetadataModel>
            {
                Model = customerWithMetadata,
            };
            // The aggregate is loaded fresh from the repository rather than reused from the
            // earlier lookup, so the update works on the stored aggregate.
            var loadedCachedCustomerWithMetadataAggregate = await cachedCustomerWithMetadataRepository.LoadAsync(
                // @formatter:wrap_chained_method_calls chop_always
                new CachedCustomerWithMetadata.Commands.CachedCustomerWithMetadataIdentifier(customerWithMetadata.Customer.Id),
                cancellationToken: cancellationToken
                // @formatter:wrap_chained_method_calls restore
            ).ConfigureAwait(false);
            // Apply receives the full live model in the change request before the update is saved.
            loadedCachedCustomerWithMetadataAggregate.Aggregate!.Apply(request);
            await cachedCustomerWithMetadataRepository.UpdateAsync(
                // @formatter:wrap_chained_method_calls chop_always
                aggregateWithMetadata: loadedCachedCustomerWithMetadataAggregate,
                cancellationToken: cancellationToken
                // @formatter:wrap_chained_method_calls restore
            ).ConfigureAwait(false);
        }

        // Counts both inserts and updates; skipped customers have already returned above.
        processResult.CompletedCount++;
    }
}
