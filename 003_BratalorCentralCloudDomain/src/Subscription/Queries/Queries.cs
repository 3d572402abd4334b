/*
 * Answers subscription read requests by turning them into queries for the subscription web client
 * and mapping the raw results through SubscriptionMapper. For listing, it also resolves a software
 * product ID into a billing product ID through the software product query handler. Single lookups
 * parse the string ID to a long and throw ObjectNotFoundException when the mapper yields null.
 * Listing has a paged path, which checks filter combinations and builds metafield filters, and an
 * unpaged path, which calls the paged path page by page until no continuation token remains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Chargify.Domain.Subscription;
using ChargifyModels = Bratalor.Chargify.Domain.Subscription.Models;
using ChargifyQueries = Bratalor.Chargify.Domain.Subscription.Queries;

namespace Bratalor.Central.Cloud.Domain.Subscription.Queries
{
    /// <summary>
    /// Represents a query to obtain a subscription by its ID.
    /// </summary>
    public class SubscriptionGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the ID of the subscription.
        /// </summary>
        public string Id { get; set; }
    }
    /// <summary>
    /// Represents a query to obtain a subscription by its ID with expanded details.
/// </summary>
    public class SubscriptionGetByIdWithDetailsQuery
    {
        /// <summary>
        /// Gets or sets the ID of the subscription.
        /// </summary>
        public string Id { get; set; }
    }
    /// <summary>
    /// The ID must parse as a long, because the handler passes it on to the plain by-ID lookup.
    /// </summary>
    public class SubscriptionGetByIdWithMetadataQuery
    {
        public string Id { get; set; }
    }
    /// <summary>
    /// Unlike the other ID lookups, this ID goes to the mapper as a string and is never parsed.
    /// </summary>
    public class SubscriptionGetMetadataByIdQuery
    {
        public string Id { get; set; }
    }
    /// <summary>
    /// Represents a query to obtain all subscriptions.
    /// </summary>
    public class SubscriptionGetAllQuery
    {
        /// <summary>
        /// True (default) to get all of the subscriptions using the paging model in the application.
        /// False and you want to get all of the subscriptions even if it is 10,000s
        /// Try to use CustomerId, otherwise this could hit chargify too hard.
        /// </summary>
        public bool Paged { get; set; }

        /// <summary>
        /// Paging options.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// On a paged query this must be the only filter: combined with any date, sort, product,
        /// status, search or flag filter it is rejected, and it must parse as a long.
        /// </summary>
        public string CustomerId { get; set; }
        /// <summary>
        /// Field to sort by.
        /// </summary>
        public SubscriptionSortEnum? Sort { get; set; }

        /// <summary>
        /// Sort direction.
        /// </summary>
        public SortDirectionEnum? SortDirection { get; set; }

        /// <summary>
        /// Created and modified bounds cannot both appear in one paged query; whichever pair is
        /// present becomes the start and end of the single date filter sent to the web client.
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        /// <summary>
        /// Resolved through the cached software product lookup into a billing product ID; to be
        /// used with LibraryName it must be one of the IDs the handler maps to a library metafield.
        /// </summary>
        public string SoftwareProductId { get; set; }
        /// <summary>
        /// Active, On Hold, Canceled, Expired, etc, like chargify.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// The handler turns empty strings here and in the two fields below into null, so empty and
        /// unset behave the same.
        /// </summary>
        public string SearchText { get; set; }
        public string LibraryName { get; set; }
        public string ShippingStatus { get; set; }
        /// <summary>
        /// Each Only flag, when true, adds one metafield entry with the value Yes; false adds no
        /// entry, so it never selects the opposite.
        /// </summary>
        public bool IsDemoOnly { get; set; }
        public bool TerminatedOnly { get; set; }
        public bool LicenseErrorOnly { get; set; }
        public bool WaitingOnCredentialsOnly { get; set; }
        public bool WaitingOnPrescriptionOnly { get; set; }
        /// <summary>
        /// Defaults to paged with every flag filter off; the unpaged mode must be chosen explicitly
        /// and is allowed only together with CustomerId.
        /// </summary>
        public SubscriptionGetAllQuery()
        {
            Paged = true;
            IsDemoOnly = false;
            TerminatedOnly = false;
            LicenseErrorOnly = false;
            WaitingOnCredentialsOnly = false;
            WaitingOnPrescriptionOnly = false;
        }
    }
    /// <summary>
    /// When Terminated is set, only subscriptions whose metadata terminated flag matches are kept;
    /// when it is null, all are kept.
    /// </summary>
    public class SubscriptionGetAllWithMetadataQuery
    {
        [Required] public string CustomerId { get; set; }
        /// <summary>
        /// Missing metadata counts as not terminated in this comparison.
        /// </summary>
        public bool? Terminated { get; set; }
    }
    /// <summary>
    /// Finds the first subscription of a customer or, when ProfileId is set, the first whose credit
    /// card ID, as a string, equals it.
    /// </summary>
    public class SubscriptionGetFirstIdIncludingNonProductQuery
    {
        [Required]
        public string CustomerId { get; set; }
        /// <summary>
        /// Used for payment secure forms when adding new
        /// </summary>
        public string ProfileId { get; set; }
    }

    public class SubscriptionQueryHandler : ISubscriptionQueryHandler
    {
        private readonly ISubscriptionWebClient subscriptionWebClient;
        /// <summary>
        /// Converts web-client subscriptions into domain models and loads metadata by subscription
        /// ID.
        /// </summary>
        private readonly SubscriptionMapper subscriptionMapper;
        /// <summary>
        /// Used only to resolve SoftwareProductId into a billing product ID for list filtering.
        /// </summary>
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        /// <summary>
        /// Used only by the detailed lookup, which hands it to the mapper.
        /// </summary>
        private readonly ICommonConfiguration commonConfiguration;

        public SubscriptionQueryHandler(
            ISubscriptionWebClient subscriptionWebClient,
            SubscriptionMapper subscriptionMapper,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            ICommonConfiguration commonConfiguration
        )
        {
            this.subscriptionWebClient = subscriptionWebClient;
            this.subscriptionMapper = subscriptionMapper;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.commonConfiguration = commonConfiguration;
        }

        /// <summary>
        /// long.Parse throws FormatException on a non-numeric ID before any web call; a null mapped
        /// result becomes ObjectNotFoundException.
        /// </summary>
        public async Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var baseResult = await subscriptionWebClient
                .HandleAsync(new ChargifyQueries.SubscriptionGetByIdQuery
                {
                    Id = long.Parse(query.Id)
                }, cancellationToken).ConfigureAwait(false)
                ;

            var result = await subscriptionMapper.MapAsync(baseResult).ConfigureAwait(false);

            if (result == null)
            {
                throw new ObjectNotFoundException($"Subscription {query.Id} not found.");
            }
            return result;
        }

        /// <summary>
        /// Returns the mapper's result unchanged, including null; no not-found exception is raised
        /// here.
        /// </summary>
        public async Task<SubscriptionMetadataModel> HandleAsync(SubscriptionGetMetadataByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await subscriptionMapper.GetMetadataAsync(query.Id).ConfigureAwait(false);
        }

        /// <summary>
        /// The by-ID lookup runs first, so a missing subscription throws before any metadata is
        /// requested.
        /// </summary>
        public async Task<SubscriptionWithMetadataModel> HandleAsync(SubscriptionGetByIdWithMetadataQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var subscription = await HandleAsync(new SubscriptionGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            var metadata = await subscriptionMapper.GetMetadataAsync(query.Id).ConfigureAwait(false);

            var model = new SubscriptionWithMetadataModel
            {
                Subscription = subscription,
                Metadata = metadata
            };

            return model;
        }

        /// <summary>
        /// Handles a query to obtain all subscriptions by customer or all subscriptions if a customer is not specified.
        /// </summary>
        /// <param name="query">The query to obtain all subscriptions.</param>
        /// <returns>A list of subscriptions.</returns>
        public async Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Empty strings become null so that later checks only test for null; this changes the
            // caller's query object.
            if (string.IsNullOrEmpty(query.SoftwareProductId))
                query.SoftwareProductId = null;
            if (string.IsNullOrEmpty(query.Status))
                query.Status = null;
            if (string.IsNullOrEmpty(query.SearchText))
                query.SearchText = null;
            if (string.IsNullOrEmpty(query.LibraryName))
                query.LibraryName = null;
            if (string.IsNullOrEmpty(query.ShippingStatus))
                query.ShippingStatus = null;

            IEnumerable<SubscriptionModel> result = null;
            // Paged path: one web-client call per invocation, returning one page and the token for
            // the next one.
            if (query.Paged)
            {
                var hasCreateFilter =
                    query.CreatedBefore.HasValue || query.CreatedOnOrAfter.HasValue;
                var hasModifiedFilter =
                    query.ModifiedBefore.HasValue || query.ModifiedOnOrAfter.HasValue;

                // An empty CustomerId is treated as absent, so it does not trigger the exclusivity
                // check below.
                if (string.IsNullOrEmpty(query.CustomerId))
                    query.CustomerId = null;

                //restricted list of filter with customer id only.
                if (query.CustomerId != null)
                {
                    // Any filter alongside CustomerId is rejected; for example, CustomerId
                    // together with Status set to active throws here.
                    if (hasCreateFilter || hasModifiedFilter ||
                        query.SortDirection != null ||
                        query.Sort != null ||
                        query.SoftwareProductId != null ||
                        query.Status != null ||
                        query.SearchText != null ||
                        query.LibraryName != null ||
                        query.ShippingStatus != null ||
                        query.IsDemoOnly ||
                        query.TerminatedOnly ||
                        query.LicenseErrorOnly ||
                        query.WaitingOnCredentialsOnly ||
                        query.WaitingOnPrescriptionOnly)
                    {
                        throw new InvalidOperationException("Cannot Use CustomerId with any other parameter");
                    }
                }

                // The web query takes only one date field, so created and modified bounds cannot
                // be combined.
                if (hasCreateFilter && hasModifiedFilter)
                    throw new InvalidOperationException($"Cannot use Created and Modified filter together.");

                //Set defaults when
                if (query.CustomerId == null)
                {
                    // Without a customer, results default to newest created first; with a
                    // customer, sort fields stay unset and are sent as null.
                    if (query.SortDirection == null)
                        query.SortDirection = SortDirectionEnum.Desc;
                    if (query.Sort == null)
                        query.Sort = SubscriptionSortEnum.CreatedDate;
                }

                //MetaFieldFilters
                var metafields = new Dictionary<string, string>();
                // Library filters depend on the product: SoftwareProductId compass5 with
                // LibraryName X produces the metafield Compass 5 Library = X, and both link
                // products share one metafield name.
                if (query.LibraryName != null)
                {
                    if (query.SoftwareProductId == null)
                        throw new InvalidOperationException($"LibraryName cannot be used without SoftwareProductId");

                    if (query.SoftwareProductId == "compass2")
                        metafields.Add("Compass 2 Library", query.LibraryName);
                    else if (query.SoftwareProductId == "compass5")
                        metafields.Add("Compass 5 Library", query.LibraryName);
                    else if (query.SoftwareProductId == "balance")
                        metafields.Add("Balance Library", query.LibraryName);
                    else if (query.SoftwareProductId == "insights")
                        metafields.Add("Insights Library", query.LibraryName);
                    else if (query.SoftwareProductId == "link_business" ||
                             query.SoftwareProductId == "link_personal")
                        metafields.Add("Link Product Library", query.LibraryName);
                    else
                        throw new InvalidOperationException($"LibraryName cannot be used with SoftwareProductId of {query.SoftwareProductId}. It only works with compass2, compass5, balance, insights.");
                }
                // Shipping status is matched as given, with no product restriction.
                if (query.ShippingStatus != null)
                {
                    metafields.Add("Shipping Status", query.ShippingStatus);
                }
                if (query.IsDemoOnly)
                    metafields.Add("Is Demo", "Yes");
                if (query.TerminatedOnly)
                    metafields.Add("Terminated", "Yes");
                if (query.LicenseErrorOnly)
                    metafields.Add("License Error", "Yes");
                if (query.WaitingOnCredentialsOnly)
                    metafields.Add("Waiting on Credentials", "Yes");
                if (query.WaitingOnPrescriptionOnly)
                    metafields.Add("Waiting on Prescription", "Yes");

                // Stays null when no product filter is given, so the web query is not limited by
                // product.
                long? chargifyProductFamilyId = null;
                //ProductFamily (mapped to SoftwareProduct)
                if (query.SoftwareProductId != null)
                {
                    var pfName = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdFromCacheQuery
                    {
                        Id = query.SoftwareProductId
                    }, cancellationToken).ConfigureAwait(false);

                    // The billing product ID comes from the product's Subscription section; if
                    // that section is null, the product filter stays null.
                    chargifyProductFamilyId = pfName.Subscription?.ChargifyProductId;
                }

                // An empty dictionary is replaced by null so the web client receives no metafield
                // filter at all.
                if (!metafields.Any())
                    metafields = null; //pass null to the web client

                //Only use DateField if created or modified is using it
                var chargifyQuery = new ChargifyQueries.SubscriptionGetAllQuery
                {
                    Sort = ChargifySortMapper.Map(query.SortDirection),
                    SortField = GetChargifySort(query.Sort),
                    Metafields = metafields,
                    SearchText = query.SearchText,
                    State = query.Status,
                    ProductId = chargifyProductFamilyId,
                    CustomerId = !string.IsNullOrEmpty(query.CustomerId)
                        ? long.Parse(query.CustomerId)
                        : (long?)null,
                    PageParameters = query.PageParameters
                };
                // Only one pair can be present after the earlier check; either bound of that pair
                // may be null, leaving that end open.
                if (hasCreateFilter)
                {
                    chargifyQuery.DateField = ChargifyModels.SubscriptionDateFieldEnum.Created_At;
                    chargifyQuery.StartDateTime = query.CreatedOnOrAfter;
                    chargifyQuery.EndDateTime = query.CreatedBefore;
                }
                else if (hasModifiedFilter)
                {
                    chargifyQuery.DateField = ChargifyModels.SubscriptionDateFieldEnum.Updated_At;
                    chargifyQuery.StartDateTime = query.ModifiedOnOrAfter;
                    chargifyQuery.EndDateTime = query.ModifiedBefore;
                }

                var baseResult = await subscriptionWebClient.HandleAsync(chargifyQuery, cancellationToken).ConfigureAwait(false);

                var mapped = await subscriptionMapper.MapAllAsync(baseResult.Items).ConfigureAwait(false);


                // A null mapping result is treated as an empty page.
                result = mapped ?? new List<SubscriptionModel>();

                // Subscriptions with no SoftwareProduct are dropped, so a page can hold fewer
                // items than MaxItemCount, even none, while still carrying a continuation token.
                result = result.Where(s => s.SoftwareProduct != null).ToList();

                // The token comes from the raw page, so paging continues from the web client's
                // position however many items were filtered out.
                var pagedResult = new PagedResult<SubscriptionModel>
                {
                    Items = result,
                    ContinuationToken = baseResult.ContinuationToken
                };

                return pagedResult;
            }
            else
            {
                // Unpaged listing fetches every page, so a customer is required to bound the work;
                // because the paged path forbids other filters with CustomerId, any extra filter
                // makes the first page call throw.
                if (string.IsNullOrEmpty(query.CustomerId))
                    throw new InvalidOperationException("Cannot set Paged to false if CustomerId is not set.");

                // GetAllAsync sets Paged back to true on this same query object and replaces its
                // PageParameters.
                result = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

                var finalList = new PagedResult<SubscriptionModel>()
                {
                    ContinuationToken = null,
                    Items = result ?? new List<SubscriptionModel>()
                };

                return finalList;
            }
        }

        public async Task<IEnumerable<SubscriptionWithMetadataModel>> HandleAsync(SubscriptionGetAllWithMetadataQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

            // Only CustomerId is set, so every inner page call passes the exclusivity check.
            var subscriptions = await GetAllAsync(new SubscriptionGetAllQuery
            {
                Paged = false,
                CustomerId = query.CustomerId
            }, cancellationToken)
                .ConfigureAwait(false);

            var models = new List<SubscriptionWithMetadataModel>();

            if (subscriptions != null && subscriptions.Any())
            {
                //Get the meta data
                foreach (var subscription in subscriptions)
                {
                    // Metadata is fetched one subscription at a time, so there is one mapper call
                    // for each subscription returned.
                    var metadata = await subscriptionMapper.GetMetadataAsync(subscription.Id).ConfigureAwait(false);
                    models.Add(new SubscriptionWithMetadataModel()
                    {
                        Subscription = subscription,
                        Metadata = metadata,
                    });
                }
            }

            if (query.Terminated.HasValue)
                models = models.Where(s => (s.Metadata?.Terminated ?? false) == query.Terminated).ToList();

            return models;
        }

        /// <summary>
        /// Maps the domain sort to the web client's sort field; null or any other value gives null,
        /// which leaves the field unset.
        /// </summary>
        private ChargifyQueries.SubscripitonSortFieldEnum? GetChargifySort(SubscriptionSortEnum? sort)
        {
            if (sort == null)
                return null;

            switch (sort.Value)
            {
                case SubscriptionSortEnum.LastModifiedDate:
                    return ChargifyQueries.SubscripitonSortFieldEnum.Updated_At;
                case SubscriptionSortEnum.CreatedDate:
                    return ChargifyQueries.SubscripitonSortFieldEnum.Created_At;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Reads raw pages of 200 with no mapping and no product filtering, so subscriptions
        /// without a software product are considered too.
        /// </summary>
        public async Task<string> HandleAsync(SubscriptionGetFirstIdIncludingNonProductQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

            string pageToken = null;

            // Ends either by returning a match or when a page comes back without a continuation
            // token.
            while (true)
            {
                var qry = await subscriptionWebClient.HandleAsync(new ChargifyQueries.SubscriptionGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = pageToken,
                        MaxItemCount = 200
                    },
                    CustomerId = !string.IsNullOrEmpty(query.CustomerId)
                        ? long.Parse(query.CustomerId)
                        : (long?)null
                }, cancellationToken).ConfigureAwait(false);

                if (qry.Items != null && qry.Items.Any())
                {
                    foreach (var s in qry.Items)
                    {
                        // With no ProfileId, the first subscription on the first non-empty page
                        // wins; otherwise subscriptions without a credit card ID are skipped.
                        if (query.ProfileId == null)
                            return s.Id.ToString();
                        else if (s.CreditCard?.Id != null)
                        {
                            if (query.ProfileId == s.CreditCard.Id.ToString())
                                return s.Id.ToString();
                        }
                    }
                }

                if (qry.ContinuationToken != null)
                    pageToken = qry.ContinuationToken;
                else
                    break;
            }

            // Reached when the pages run out without a match, including when the customer has no
            // subscriptions.
            throw new ObjectNotFoundException("First Subscription Id not found");
        }

        /// <summary>
        /// Same lookup as the plain by-ID query, but mapped through MapWithDetailsAsync with the
        /// common configuration to build the detailed model.
        /// </summary>
        public async Task<SubscriptionWithDetailsModel> HandleAsync(SubscriptionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var baseResult = await subscriptionWebClient
                .HandleAsync(new ChargifyQueries.SubscriptionGetByIdQuery
                {
                    Id = long.Parse(query.Id)
                }, cancellationToken).ConfigureAwait(false);

            var result = await subscriptionMapper.MapWithDetailsAsync(baseResult, commonConfiguration).ConfigureAwait(false);

            if (result == null)
            {
                throw new ObjectNotFoundException($"Subscription {query.Id} not found.");
            }
            return result;
        }

        /// <summary>
        /// Collects every page by calling the paged HandleAsync repeatedly with 200 items per page;
        /// for example, 450 results with none filtered out come back from three calls, of 200, 200
        /// and 50.
        /// </summary>
        private async Task<IEnumerable<SubscriptionModel>> GetAllAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken)
        {
            // Forces the paged path so the inner HandleAsync call does not come back into this
            // method; this changes the caller's query.
            query.Paged = true;
            var result = new List<SubscriptionModel>();
            string pagetoken = null;
            while (true)
            {
                // A new PageParameters on each pass replaces any paging the caller supplied, so
                // the first call always starts from the beginning.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = pagetoken,
                    MaxItemCount = 200
                };
                var baseResult = await HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (baseResult.Items != null && baseResult.Items.Any())
                {
                    result.AddRange(baseResult.Items);
                }
                // Only a null token stops the loop; pages emptied by the SoftwareProduct filter do
                // not end it.
                if (baseResult.ContinuationToken != null)
                    pagetoken = baseResult.ContinuationToken;
                else
                    break;
            }
            return result;
        }
    }
}
