/*
 * Answers referral-bonus queries by validating inputs, forwarding them to the reader, and
 * enriching results with customer summaries from the customer query handler. For get-all queries,
 * search text is first turned into at most 100 matching customer ids, which replace the query's id
 * filter before the reader runs. Count and total-amount queries walk every page through
 * AggregateReaderIterator.GetSumAsync, rewriting the caller's inner query paging on each call. The
 * subscription summary runs both of these with a new query filtered by subscription id. Detail
 * queries gather distinct customer ids, fetch them in one batch, and throw if any is missing.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;

public class ReferralBonusQueryHandler : IReferralBonusQueryHandler
{
    private readonly ICustomerQueryHandler customerQueryHandler;
    private readonly IReferralBonusReader referralBonusReader;

    public ReferralBonusQueryHandler(IReferralBonusReader referralBonusReader,
        ICustomerQueryHandler customerQueryHandler)
    {
        this.referralBonusReader = referralBonusReader;
        this.customerQueryHandler = customerQueryHandler;
    }

    /// <summary>
    /// Validates the id, then returns whatever the reader gives for it.
    /// </summary>
    public async Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        return await referralBonusReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Mutates the caller's query. After a search, CustomerIdsOrReferralCustomerIds holds the
    /// matched ids rather than what the caller passed.
    /// </summary>
    public async Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query,
        CancellationToken cancellationToken = default)
    {
        // Cannot have both SearchText and customerIdsOrReferralCustomerIds
        if (!string.IsNullOrEmpty(query.SearchText) && query.CustomerIdsOrReferralCustomerIds != null &&
            query.CustomerIdsOrReferralCustomerIds.Any())
        {
            // Search text would overwrite the id list, so both together are rejected rather than
            // one being silently dropped.
            throw new InvalidOperationException(
                $"Cannot query Get All If {nameof(query.SearchText)} and {nameof(query.CustomerIdsOrReferralCustomerIds)} are both set");
        }

        // 2024-03-27 Cannot do pageParameters.ContinuationToken is null || continuationToken must be set without pageParameters.Limit because the collection is huge
        // For the query UI, it's very unlikely anyone will search/query like this
        if (!string.IsNullOrEmpty(query.SearchText))
        {
            // For example, a search matching customers A and B turns the filter into {A, B}. More
            // than 100 matches throws inside the helper.
            query.CustomerIdsOrReferralCustomerIds =
                await GetCustomerIdsWithSearchTextAysnc(query.SearchText, 100, cancellationToken)
                    .ConfigureAwait(false);
            
            // If none, return empty
            if (query.CustomerIdsOrReferralCustomerIds == null || !query.CustomerIdsOrReferralCustomerIds.Any())
            {
                // Returns without calling the reader when no customer matched; Items is empty and
                // ContinuationToken is left null.
                return new PagedResult<ReferralBonusModel>()
                {
                    Items = new List<ReferralBonusModel>()
                };
            }
        }

        return await referralBonusReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Makes three sequential lookups: the bonus, then its customer, then its referral customer. A
    /// null customer lookup maps to a null summary instead of throwing.
    /// </summary>
    public async Task<ReferralBonusWithDetailsModel> HandleAsync(ReferralBonusGetByIdWithDetailsQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        // Fetch base results
        var baseResult = await referralBonusReader.HandleAsync(new ReferralBonusGetByIdQuery()
        {
            Id = query.Id
        }, cancellationToken).ConfigureAwait(false);

        // Fetch customers
        var customer = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadata.Queries.CachedCustomerWithMetadataGetByIdQuery()
        {
            Id = baseResult.CustomerId
        }, cancellationToken).ConfigureAwait(false);
        
        // Reads Referral.CustomerId from the stored bonus, so a stored bonus with a null Referral
        // would fail here.
        var referralCustomer = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadata.Queries.CachedCustomerWithMetadataGetByIdQuery()
        {
            Id = baseResult.Referral.CustomerId
        }, cancellationToken).ConfigureAwait(false);

        // Create combined result
        return new ReferralBonusWithDetailsModel()
        {
            ReferralBonus = baseResult,
            Customer = MapToCustomerSummary(customer),
            ReferralCustomer = MapToCustomerSummary(referralCustomer)
        };
    }

    /// <summary>
    /// Runs the get-all query, including its search-text handling, then joins each bonus with the
    /// summaries of both its customers.
    /// </summary>
    public async Task<PagedResult<ReferralBonusWithDetailsModel>> HandleAsync(ReferralBonusGetAllWithDetailsQuery query,
        CancellationToken cancellationToken = default)
    {
        if (query.Query == null)
        {
            // A missing inner query becomes a default get-all query, whose filters are left at
            // their defaults.
            query.Query = new ReferralBonusGetAllQuery();
        }

        // Fetch base
        var baseResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

        // Create result
        var result = new PagedResult<ReferralBonusWithDetailsModel>()
        {
            Items = new List<ReferralBonusWithDetailsModel>()
        };
        // The base page's continuation token is passed through, so callers page the detailed
        // results exactly as they page the base query.
        result.ContinuationToken = baseResult.ContinuationToken;

        // If no items, return empty
        if (baseResult.Items == null || !baseResult.Items.Any())
        {
            // The result still carries the copied continuation token.
            return result;
        }

        // Fetch customerIds
        var customerIds = new HashSet<string>();
        // The set merges both id columns. Bonuses (customer A, referral B) and (customer B,
        // referral C) give {A, B, C}, which is fetched once.
        customerIds.UnionWith(baseResult.Items.Select(e => e.CustomerId).Distinct().ToList());
        customerIds.UnionWith(baseResult.Items.Select(e => e.Referral.CustomerId).Distinct().ToList());

        // Fetch customers paged
        var users = await GetAllCustomerSummariesAsync(customerIds, cancellationToken).ConfigureAwait(false);
        
        // ToDictionary throws if the returned summaries contain the same Id twice. Every requested
        // id is present, because the helper throws otherwise.
        var customerDictionary = users.ToDictionary(u => u.Id);

        // Keeps the base page's order, one detailed item per bonus.
        result.Items = baseResult.Items.Select(r => new ReferralBonusWithDetailsModel()
        {
            ReferralBonus = r,
            Customer = customerDictionary[r.CustomerId],
            ReferralCustomer = customerDictionary[r.Referral.CustomerId]
        }).ToList();

        return result;
    }

    public async Task<IntResultModel> HandleAsync(ReferralBonusGetCountQuery query,
        CancellationToken cancellationToken = default)
    {
        if (query?.Query == null)
        {
            query.Query = new ReferralBonusGetAllQuery();
        }

        // 2024-03-27 Cannot do pageParameters.ContinuationToken is null || continuationToken must be set without pageParameters.Limit because the collection is huge
        // For the query UI, it's very unlikely anyone will search/query like this
        if (!string.IsNullOrEmpty(query.Query.SearchText))
        {
            // This path only pages the reader and never converts search text into customer ids, so
            // search text is refused.
            throw new InvalidOperationException("Cannot use SearchText with Get Count");
        }

        // Each delegate call replaces the inner query's PageParameters with one holding only the
        // given continuation token, so any limit or token the caller set is discarded. The reader
        // is then called with the outer count query.
        var sum = await AggregateReaderIterator.GetSumAsync(
            async continuationToken =>
            {
                query.Query.PageParameters = new()
                {
                    ContinuationToken = continuationToken
                };

                var result = await referralBonusReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                return result;
            }).ConfigureAwait(false);

        return new IntResultModel()
        {
            Value = sum
        };
    }

    /// <summary>
    /// Same flow as the count query, but returns the summed bonus amount as a DecimalResultModel.
    /// </summary>
    public async Task<DecimalResultModel> HandleAsync(ReferralBonusGetTotalBonusAmountQuery query,
        CancellationToken cancellationToken = default)
    {
        if (query?.Query == null)
        {
            query.Query = new ReferralBonusGetAllQuery();
        }

        // 2024-03-27 Cannot do pageParameters.ContinuationToken is null || continuationToken must be set without pageParameters.Limit because the collection is huge
        // For the query UI, it's very unlikely anyone will search/query like this
        if (!string.IsNullOrEmpty(query.Query.SearchText))
        {
            throw new InvalidOperationException("Cannot use SearchText with Get Total Bonus Amount");
        }

        // As with count, each page overwrites query.Query.PageParameters with just the
        // continuation token before the reader is called with the outer query.
        var sum = await AggregateReaderIterator.GetSumAsync(
            async continuationToken =>
            {
                query.Query.PageParameters = new()
                {
                    ContinuationToken = continuationToken
                };

                var result = await referralBonusReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                return result;
            }).ConfigureAwait(false);

        return new DecimalResultModel()
        {
            Value = sum
        };
    }

    /// <summary>
    /// Validates the subscription id, then makes two separate full passes over the matching
    /// bonuses, one for the total and one for the count.
    /// </summary>
    public async Task<ReferralBonusSubscriptionSummaryModel> HandleAsync(
        ReferralBonusGetSubscriptionSummaryQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.BonusSubscriptionId, nameof(query.BonusSubscriptionId));

        var result = new ReferralBonusSubscriptionSummaryModel();
        // A new inner query filtered only by BonusSubscriptionId, so no other filter or search
        // applies.
        result.TotalBonusAmount = (await HandleAsync(new ReferralBonusGetTotalBonusAmountQuery()
        {
            Query = new()
            {
                BonusSubscriptionId = query.BonusSubscriptionId
            }
        }, cancellationToken).ConfigureAwait(false)).Value;

        // Count uses its own new inner query with the same filter, so the total pass's paging
        // changes do not carry over.
        result.Count = (await HandleAsync(new ReferralBonusGetCountQuery()
        {
            Query = new()
            {
                BonusSubscriptionId = query.BonusSubscriptionId
            }
        }, cancellationToken).ConfigureAwait(false)).Value;
        return result;
    }

    /// <summary>
    /// Returns an empty list for null or empty ids without querying. Otherwise it fetches all ids
    /// in one batch and requires every one to come back.
    /// </summary>
    private async Task<IEnumerable<Customer.Models.CustomerSummaryModel>> GetAllCustomerSummariesAsync(
        IEnumerable<string>? customerIds, CancellationToken cancellationToken = default)
    {
        if (customerIds == null || !customerIds.Any())
        {
            return new List<Customer.Models.CustomerSummaryModel>();
        }

        // Fetch
        var customersWithMetadata =
            await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadata.Queries.CachedCustomerWithMetadataGetAllWithIdsQuery()
            {
                Ids = customerIds
            }, cancellationToken).ConfigureAwait(false);
        
        // Check if any missing
        var fetchedIds = new HashSet<string>(customersWithMetadata?.Select(c => c.Id).ToList() ?? new List<string>());
        // If the fetch returned null, fetchedIds is empty, so the first requested id throws before
        // the later Select could run on null.
        foreach (var customerId in customerIds)
        {
            if (!fetchedIds.Contains(customerId))
            {
                // Names only the first missing id found in iteration order.
                throw new ObjectNotFoundException($"customer {customerId} does not exist");
            }
        }

        // Create summaries
        return customersWithMetadata.Select(MapToCustomerSummary).ToList();
    }

    /// <summary>
    /// Collects customer ids from the cached customer search, following continuation tokens until
    /// none is returned, and refuses searches that match too many customers.
    /// </summary>
    private async Task<IEnumerable<string>> GetCustomerIdsWithSearchTextAysnc(string searchText, int max,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(searchText, nameof(searchText));

        // Get ids matching first customer search results
        string? continuationToken = null;
        var customerIds = new List<string>();
        // Loops until the search returns no continuation token; the count check can end it early
        // with an exception.
        while (true)
        {
            var result = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadata.Queries.CachedCustomerWithMetadataGetAllQuery()
                {
                    SearchText = searchText,
                    PageParameters = new()
                    {
                        ContinuationToken = continuationToken
                    }
                },
                cancellationToken).ConfigureAwait(false);

            // A page with null or empty Items adds nothing but still continues paging.
            if (result.Items != null && result.Items.Any())
            {
                customerIds.AddRange(result.Items.Select(e => e.Id).ToList());
            }

            // Checked after each page, so exactly max ids are accepted. With max 100 and pages of
            // 60 ids, the second page brings the count to 120 and throws.
            if (customerIds.Count > max)
            {
                // AddToData attaches max as a string under the named key, alongside the message.
                throw new InvalidOperationException(
                        $"Cannot get referral bonuses with a search text that returns more than {max} customers. Try again with a more specific query.")
                    .AddToData("ReferralBonusGetAllWithSearchTextTooManyCustomerMatches", max.ToString());
            }

            // Break if done
            if (result.ContinuationToken == null)
            {
                break;
            }

            // Iterate and get next
            continuationToken = result.ContinuationToken;
        }

        return customerIds;
    }

    /// <summary>
    /// Null in gives null out; otherwise it copies id, name, email, phone and company from the
    /// nested Model.Customer.
    /// </summary>
    private Customer.Models.CustomerSummaryModel? MapToCustomerSummary(
        CachedCustomerWithMetadata.Models.CachedCustomerWithMetadataModel? customerWithMetadata)
    {
        if (customerWithMetadata == null)
        {
            return null;
        }

        return new Customer.Models.CustomerSummaryModel()
        {
            Id = customerWithMetadata.Model.Customer.Id,
            Name = customerWithMetadata.Model.Customer.Name,
            Email = customerWithMetadata.Model.Customer.Email,
            Phone = customerWithMetadata.Model.Customer.Phone,
            Company = customerWithMetadata.Model.Customer.Company
        };
    }
}
