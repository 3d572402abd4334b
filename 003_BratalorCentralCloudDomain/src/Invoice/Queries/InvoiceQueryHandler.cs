/*
 * Serves invoice lookups from two sources: current invoices fetched through the invoice and
 * subscription web clients and mapped by InvoiceMapper, and legacy cash sales read from a cache
 * and mapped by InvoiceLegacyMapper. The summary query is routed by its filters. A customer id
 * fans out over each of the customer's subscriptions and keeps that subscription's earliest
 * invoice. A paged query forwards one page to the web client. An unpaged subscription query calls
 * back into the same handler page by page. Legacy summaries first resolve a legacy subscription
 * id, either from subscription metadata or from import records, and then gather cash sales across
 * related legacy customer ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Chargify.Domain.Subscription.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;
using CachedCashSaleModel = Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models.CachedCashSaleModel;
using CachedSubscriptionModel = Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models.CachedSubscriptionModel;
using InvoiceModel = Bratalor.Central.Cloud.Domain.Invoice.Models.InvoiceModel;
using SubscriptionModel = Bratalor.Chargify.Domain.Subscription.Models.SubscriptionModel;
using SubscriptionGetAllQuery = Bratalor.Chargify.Domain.Subscription.Queries.SubscriptionGetAllQuery;

namespace Bratalor.Central.Cloud.Domain.Invoice.Queries
{
    public class InvoiceQueryHandler : IInvoiceQueryHandler
    {
        private readonly IInvoiceWebClient invoiceWebClient;
        private readonly ISubscriptionWebClient subscriptionWebClient;
        private readonly InvoiceMapper invoiceMapper;
        private readonly ILegacyNetSuiteCustomerImportQueryHandler legacyNetSuiteCustomerImportQueryHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        private readonly ISubscriptionCommandHandler subscriptionCommandHandler;
        /// <summary>
        /// Cache reader for legacy cash sales, used both for single lookups by customer and id and
        /// for full paged scans per customer.
        /// </summary>
        private readonly ICachedCashSaleReader nsCachedCashSaleReader;
        private readonly ICachedSubscriptionReader nsCachedSubscriptionReader;
        private readonly InvoiceLegacyMapper legacySubscriptionInvoiceMapper;
        /// <summary>
        /// Mapper for legacy cash sales, used by both legacy queries to build the full model and
        /// the summary model.
        /// </summary>
        private readonly InvoiceLegacyMapper invoiceLegacyMapper;
        private readonly ILegacyCustomerMappingReader legacyCustomerMappingReader;

        public InvoiceQueryHandler(IInvoiceWebClient invoiceWebClient, ISubscriptionWebClient subscriptionWebClient, InvoiceMapper invoiceMapper,
            ILegacyNetSuiteCustomerImportQueryHandler legacyNetSuiteCustomerImportQueryHandler, ICustomerQueryHandler customerQueryHandler,
            ISubscriptionQueryHandler subscriptionQueryHandler, ISubscriptionCommandHandler subscriptionCommandHandler,
            ICachedCashSaleReader nsCachedCashSaleReader, ICachedSubscriptionReader nsCachedSubscriptionReader,
            InvoiceLegacyMapper legacySubscriptionInvoiceMapper, InvoiceLegacyMapper invoiceLegacyMapper, ILegacyCustomerMappingReader legacyCustomerMappingReader)
        {
            this.invoiceWebClient = invoiceWebClient;
            this.subscriptionWebClient = subscriptionWebClient;
            this.invoiceMapper = invoiceMapper;
            this.legacyNetSuiteCustomerImportQueryHandler = legacyNetSuiteCustomerImportQueryHandler;
            this.customerQueryHandler = customerQueryHandler;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.subscriptionCommandHandler = subscriptionCommandHandler;
            this.nsCachedCashSaleReader = nsCachedCashSaleReader;
            this.nsCachedSubscriptionReader = nsCachedSubscriptionReader;
            this.legacySubscriptionInvoiceMapper = legacySubscriptionInvoiceMapper;
            this.invoiceLegacyMapper = invoiceLegacyMapper;
            this.legacyCustomerMappingReader = legacyCustomerMappingReader;
        }

        /// <summary>
        /// Fetches one invoice by its id from the invoice web client and maps it to the domain
        /// model.
        /// </summary>
        public async Task<InvoiceModel> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The id is checked before any remote call is made.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel result = await invoiceWebClient.HandleAsync(new Bratalor.Chargify.Domain.Invoice.Queries.InvoiceGetByIdQuery { Uid = query.Id }, cancellationToken)
                .ConfigureAwait(false);

            return await invoiceMapper.MapAsync(result).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Same fetch as the query above, but the raw web-client invoice is kept next to its mapped
        /// form, so callers get both from a single request.
        /// </summary>
        public async Task<InvoiceWithChargifyInvoiceModel> HandleAsync(InvoiceGetByIdWithChargifyInvoiceQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = new InvoiceWithChargifyInvoiceModel();
            result.ChargifyInvoice = await invoiceWebClient.HandleAsync(new Bratalor.Chargify.Domain.Invoice.Queries.InvoiceGetByIdQuery {Uid = query.Id}, cancellationToken)
                .ConfigureAwait(false);
            result.Invoice = await invoiceMapper.MapAsync(result.ChargifyInvoice).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Routes a summary query to one of three paths: all invoices of a customer, one page from
        /// the web client, or every page for a subscription.
        /// </summary>
        public async Task<PagedResult<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            // The customer path and the subscription path use different strategies, so a query may
            // set at most one of these filters.
            if (!string.IsNullOrEmpty(query.CustomerId) && !string.IsNullOrEmpty(query.SubscriptionId))
            {
                throw new InvalidOperationException("Cannot use CustomerId with SubscriptionId");
            }

            // An unpaged query reads every page in a loop. Requiring a subscription filter for it
            // keeps that full read limited to one subscription's invoices.
            if (string.IsNullOrEmpty(query.CustomerId) && string.IsNullOrEmpty(query.SubscriptionId) && !query.Paged)
            {
                throw new InvalidOperationException("Cannot use Paged as false if CustomerId and SubscriptionId are not set.");
            }

            // The customer path ignores Paged, PageParameters, sort and date filters. It returns
            // everything in one result whose continuation token is null.
            if (!string.IsNullOrEmpty(query.CustomerId))
            {
                var invoiceSummaries = await GetAllInvoiceSummariesForCustomerAsync(query.CustomerId).ConfigureAwait(false);

                return new PagedResult<InvoiceSummaryModel>
                {
                    Items = invoiceSummaries ?? new List<InvoiceSummaryModel>(),
                    ContinuationToken = null
                };
            }

            if (query.Paged)
            {
                // A non-numeric SubscriptionId makes long.Parse throw FormatException, and a value
                // beyond the long range makes it throw OverflowException. An empty SubscriptionId
                // sends null, so the request is not filtered by subscription.
                var invoiceGetAllQuery = new InvoiceGetAllQuery
                {
                    PageParameters = query.PageParameters,
                    SubscriptionId = !string.IsNullOrEmpty(query.SubscriptionId) ? long.Parse(query.SubscriptionId) : null
                };

                // When no sort is given, newest invoices come first.
                if (query.Sort.HasValue)
                {
                    invoiceGetAllQuery.Sort = query.Sort;
                }
                else
                {
                    invoiceGetAllQuery.Sort = SortEnum.Descending;
                }
                
                // The date bounds are copied only when they are present, so an absent bound leaves
                // the request's own default in place.
                if (query.StartDateTime.HasValue)
                {
                    invoiceGetAllQuery.StartDate = query.StartDateTime;
                }
             
                if (query.EndDateTime.HasValue)
                {
                    invoiceGetAllQuery.EndDate = query.EndDateTime;
                }
             
                // When no date field is given, the date bounds and sort apply to the creation
                // date.
                if (query.DateField.HasValue)
                {
                    invoiceGetAllQuery.DateField = query.DateField;
                }
                else
                {
                    invoiceGetAllQuery.DateField = InvoiceDateFieldEnum.CreatedAt;
                }

                var webClientResult =
                    await invoiceWebClient.HandleAsync(invoiceGetAllQuery, cancellationToken).ConfigureAwait(false);

                // The continuation token from the web client is passed back unchanged, so callers
                // can request the next page with it.
                IEnumerable<InvoiceSummaryModel> invoices = invoiceMapper.MapAllToSummary(webClientResult.Items);

                return new PagedResult<InvoiceSummaryModel>
                {
                    Items = invoices ?? new List<InvoiceSummaryModel>(),
                    ContinuationToken = webClientResult.ContinuationToken
                };
            }

            // This path is reached only when Paged is false and SubscriptionId is set, because the
            // guards above reject every other unpaged combination.
            IEnumerable<InvoiceSummaryModel> summaries = await GetAllInvoiceSummariesAsync(query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<InvoiceSummaryModel>
            {
                Items = summaries,
                ContinuationToken = null
            };
        }

        /// <summary>
        /// Collects every page for the query by calling the public HandleAsync again. The caller's
        /// query object is changed in place: it ends with Paged true and the last page's
        /// parameters.
        /// </summary>
        private async Task<IEnumerable<InvoiceSummaryModel>> GetAllInvoiceSummariesAsync(InvoiceGetAllSummariesQuery query, CancellationToken cancellationToken)
        {
            // Setting Paged makes the nested HandleAsync call take the single-page branch. Without
            // it, that call would land back here and recurse without end.
            query.Paged = true;
            var result = new List<InvoiceSummaryModel>();
            string continuationToken = null;
            while (true)
            {
                // Each page asks for up to 100 items. For example, if the service returns 250
                // invoices as pages of 100, 100 and 50, with a null token on the last page, three
                // calls are made and 250 summaries are returned.
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 };

                PagedResult<InvoiceSummaryModel> page = await HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    result.AddRange(page.Items);
                }

                // Only a null token ends the loop. An empty page that still carries a token leads
                // to another request.
                if (page.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = page.ContinuationToken;
            }
            return result;
        }

        /// <summary>
        /// Builds one summary per subscription that has at least one invoice, using that
        /// subscription's earliest invoice. For example, with three subscriptions where one has no
        /// invoices, two summaries are returned. Subscriptions are queried one at a time, so a
        /// customer with n subscriptions costs n invoice requests after the subscription scan.
        /// </summary>
        private async Task<IEnumerable<InvoiceSummaryModel>> GetAllInvoiceSummariesForCustomerAsync(string customerId)
        {
            List<InvoiceSummaryModel> result = new List<InvoiceSummaryModel>();
            IEnumerable<SubscriptionModel> subscriptions = await GetAllCustomerSubscriptionsAysnc(customerId).ConfigureAwait(false);

            if (subscriptions == null || !subscriptions.Any())
            {
                return result;
            }

            foreach (SubscriptionModel subscription in subscriptions)
            {
                Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel invoice = await GetFirstInvoiceForSubscriptionAsync(subscription.Id).ConfigureAwait(false);
                if (invoice != null)
                {
                    var summary = invoiceMapper.MapToSummary(invoice);
                    result.Add(summary);
                }
            }

            // Sorts newest first by the creation date of each subscription's earliest invoice, not
            // by its latest invoice.
            result = result.OrderByDescending(i => i.AggregateInfo.CreatedDate).ToList();

            return result;
        }

        /// <summary>
        /// Asks for a single item sorted by creation date ascending, which yields the oldest
        /// invoice of the subscription.
        /// </summary>
        private async Task<Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel> GetFirstInvoiceForSubscriptionAsync(long subscriptionId)
        {
            PagedResult<Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel> webClientResult =
                await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
                    {
                        SubscriptionId = subscriptionId, 
                        PageParameters = new PageParametersModel { MaxItemCount = 1 },
                        Sort = SortEnum.Ascending,
                        DateField = InvoiceDateFieldEnum.CreatedAt
                    })
                    .ConfigureAwait(false);

            // A null item list and any count other than exactly one are both treated as no
            // invoice.
            if (webClientResult.Items == null || webClientResult.Items.Count() != 1)
            {
                // No invoices for the subscription.
                return null;
            }

            return webClientResult.Items.First();
        }

        /// <summary>
        /// Pages through every subscription of the customer. No page size is set, so the service's
        /// default size applies.
        /// </summary>
        private async Task<IEnumerable<SubscriptionModel>> GetAllCustomerSubscriptionsAysnc(string customerId)
        {
            // The id is checked before long.Parse. Non-numeric or out-of-range ids still throw
            // from the parse.
            RequiredStringValidator.Validate(customerId, nameof(customerId));
            string continuationToken = null;

            var result = new List<SubscriptionModel>();
            while (true)
            {
                var webClientResult =
                    await subscriptionWebClient.HandleAsync(
                            new SubscriptionGetAllQuery()
                            {
                                CustomerId = long.Parse(customerId),
                                PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                            })
                        .ConfigureAwait(false);

                if (webClientResult.Items != null && webClientResult.Items.Any())
                {
                    result.AddRange(webClientResult.Items);
                }

                if (webClientResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = webClientResult.ContinuationToken;
            }

            return result;
        }

        /// <summary>
        /// Returns summaries of legacy cash sales for a current subscription. When a link in the
        /// chain cannot be found, the result is an empty list instead of an exception.
        /// </summary>
        public async Task<IEnumerable<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllLegacySummariesQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.SubscriptionId, nameof(query.SubscriptionId));

            SubscriptionWithMetadataModel subscription;
            try
            {
                // Any ObjectNotFoundException from the subscription lookup yields an empty list.
                subscription = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithMetadataQuery { Id = query.SubscriptionId }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return new List<InvoiceSummaryModel>();
            }

            string legacyNSSubscriptionInternalId;
            // When the metadata has no legacy id, it is derived from import records and then
            // stored. Later calls for the same subscription then take the else branch and skip the
            // import scan.
            if (string.IsNullOrEmpty(subscription.Metadata.LegacyNSSubscriptionInternalId))
            {
                try
                {
                    legacyNSSubscriptionInternalId =
                        await GetLegacyNSSubscriptionInternalIdFromImportAsync(subscription.Subscription.Id, subscription.Subscription.Customer.Id)
                            .ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // Each not-found case raised during the derivation (no legacy customer ids, no
                    // imports, no matching subscription) ends here as an empty list.
                    return new List<InvoiceSummaryModel>();
                }

                // The derived id is written before the cache lookup below. It therefore stays
                // stored even when the cached subscription turns out to be missing.
                await subscriptionCommandHandler.HandleAsync(new SubscriptionCommand<SubscriptionChangeLegacyNSSubscriptionInternalIdRequest>(
                        new SubscriptionIdentifier {Id = subscription.Subscription.Id},
                        new SubscriptionChangeLegacyNSSubscriptionInternalIdRequest {LegacyNSSubscriptionInternalId = legacyNSSubscriptionInternalId}),
                    cancellationToken).ConfigureAwait(false);
            }
            else
            {
                legacyNSSubscriptionInternalId = subscription.Metadata.LegacyNSSubscriptionInternalId;
            }

            CachedSubscriptionModel legacyNSSubscription;
            try
            {
                // A legacy id that is stored or derived but absent from the cache gives an empty
                // list.
                legacyNSSubscription = await nsCachedSubscriptionReader.HandleAsync(new CachedSubscriptionGetByIdQuery
                {
                    Id = legacyNSSubscriptionInternalId
                }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return new List<InvoiceSummaryModel>();
            }

            // Uses the cached legacy subscription's own id and customer id, because the cached
            // cash sales are keyed by those legacy values.
            IEnumerable<CashSaleModel> invoices = await GetAllCashSalesWithReleatedCustomersAsync(legacyNSSubscription.Model.Id, legacyNSSubscription.Model.CustomerId)
                .ConfigureAwait(false);

            // A null result maps to an empty list, so the ordering below always has a list to
            // sort.
            var summaries = invoices?.Select(c => invoiceLegacyMapper.MapToSummary(c)).ToList() ?? new List<InvoiceSummaryModel>();

            // The invoices may not be in chronological order.
            return summaries.OrderByDescending(i => i.AggregateInfo.CreatedDate).ToList();
        }
        
        /// <summary>
        /// Reads one legacy cash sale from the cache by legacy customer id and legacy id, then maps
        /// it to the domain model.
        /// </summary>
        public async Task<InvoiceModel> HandleAsync(InvoiceGetLegacyByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.LegacyId, nameof(query.LegacyId));
            RequiredStringValidator.Validate(query.LegacyCustomerId, nameof(query.LegacyCustomerId));

            var invoice = await nsCachedCashSaleReader.HandleAsync(new CachedCashSaleGetByIdQuery
            {
                CustomerId = query.LegacyCustomerId,
                Id = query.LegacyId
            }).ConfigureAwait(false);
            
            // Only the Model part of the cached entry is mapped.
            return invoiceLegacyMapper.Map(invoice.Model);
        }

        /// <summary>
        /// Gathers cash sales of the legacy subscription across the customer id and every related
        /// legacy customer id. For example, customer "A" with related ids ["A", "B"] gives the set
        /// {A, B}: two full scans, with "A" read only once.
        /// </summary>
        private async Task<IEnumerable<CashSaleModel>> GetAllCashSalesWithReleatedCustomersAsync(string subscriptionId, string customerId)
        {
            var legacyCustomerIds = await legacyCustomerMappingReader.GetRelatedLegacyCustomerIdsAsync(customerId).ConfigureAwait(false);
            var legacyIds = new HashSet<string>();
            legacyIds.Add(customerId);

            if (legacyCustomerIds.Any())
            {
                legacyIds.UnionWith(legacyCustomerIds);
            }

            // Results from different customer ids are appended without removing duplicates, in set
            // enumeration order.
            var invoices = new List<CashSaleModel>();

            foreach (var legacyId in legacyIds)
            {
                var allInvoices = await GetAllCashSalesAsync(subscriptionId, legacyId).ConfigureAwait(false);

                if (allInvoices != null && allInvoices.Any())
                {
                    invoices.AddRange(allInvoices);
                }
            }

            return invoices;
        }

        /// <summary>
        /// Reads every non-deleted cash sale of the customer across all pages, then keeps those
        /// whose SubscriptionId equals the given id. The cost grows with the customer's total cash
        /// sales, not with the subscription's.
        /// </summary>
        private async Task<IEnumerable<CashSaleModel>> GetAllCashSalesAsync(string subscriptionId, string customerId)
        {
            var result = new List<CashSaleModel>();

            string continuationToken = null;

            while (true)
            {
                PagedResult<CachedCashSaleModel> webClientResult = await nsCachedCashSaleReader.HandleAsync(new CachedCashSaleGetAllQuery
                {
                    CustomerId = customerId,
                    IsDeleted = false,
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                }).ConfigureAwait(false);

                // Only the Model of each cached entry is kept, which drops the cache wrapper.
                if (webClientResult.Items != null && webClientResult.Items.Any())
                {
                    result.AddRange(webClientResult.Items.Select(i => i.Model));
                }

                if (webClientResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = webClientResult.ContinuationToken;
            }

            // The filter runs after paging completes and uses exact, case-sensitive string
            // equality.
            return result.Where(i => i.SubscriptionId == subscriptionId).ToList();
        }

        /// <summary>
        /// Follows the chain from customer metadata to legacy customer ids, then to import records,
        /// then to the subscription mapping. Each missing link throws ObjectNotFoundException,
        /// which the legacy summary query turns into an empty list.
        /// </summary>
        private async Task<string> GetLegacyNSSubscriptionInternalIdFromImportAsync(string subscriptionId, string customerId)
        {
            // The customer is looked up by the subscription's customer id. Its metadata holds the
            // legacy customer ids that the imports are keyed by.
            var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = customerId }).ConfigureAwait(false);
            if (customer.Metadata.LegacyNetSuiteCustomerIds == null || !customer.Metadata.LegacyNetSuiteCustomerIds.Any())
            {
                throw new ObjectNotFoundException($"LegacyNSSubscriptionInternalId does not exist for subscription id {subscriptionId} as the customer {customerId} does not have any LegacyNetSuiteCustomerIds");
            }

            // A single paged scan fetches imports for all legacy customer ids together, rather
            // than one scan per id.
            IEnumerable<LegacyNetSuiteCustomerImportModel> imports = await GetImportsAsync(customer.Metadata.LegacyNetSuiteCustomerIds).ConfigureAwait(false);

            if (imports == null || !imports.Any())
            {
                throw new ObjectNotFoundException($"LegacyNSSubscriptionInternalId does not exist for subscription id {subscriptionId} as the customer {customerId} does not have any imports matching the LegacyNetSuiteCustomerIds");
            }

            // Searches the subscriptions of all imports. If more than one entry matches the
            // subscription id, SingleOrDefault throws InvalidOperationException, which the
            // caller's ObjectNotFoundException handler does not catch.
            string legacyNSSubscriptionInternalId = imports.SelectMany(i => i.Subscriptions)
                .SingleOrDefault(s => s.ChargifySubscriptionId == subscriptionId)?.NetSuiteSubscriptionId;

            // A matching entry whose NetSuiteSubscriptionId is null or empty is treated the same
            // as having no match.
            if (string.IsNullOrEmpty(legacyNSSubscriptionInternalId))
            {
                throw new ObjectNotFoundException("LegacyNSSubscriptionInternalId does not exist for subscription id " + subscriptionId);
            }

            return legacyNSSubscriptionInternalId;
        }

        /// <summary>
        /// Pages through import records filtered by the given ids until the continuation token is
        /// null, and appends only non-empty pages.
        /// </summary>
        private async Task<IEnumerable<LegacyNetSuiteCustomerImportModel>> GetImportsAsync(IEnumerable<string> legacyNetSuiteCustomerIds)
        {
            var result = new List<LegacyNetSuiteCustomerImportModel>();

            string continuationToken = null;

            while (true)
            {
                // The same id list is sent with every page request, and only the continuation
                // token changes between requests.
                PagedResult<LegacyNetSuiteCustomerImportModel> handlerResult =
                    await legacyNetSuiteCustomerImportQueryHandler.HandleAsync(new LegacyNetSuiteCustomerImportGetAllQuery
                    {
                        Ids = legacyNetSuiteCustomerIds,
                        PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                    }).ConfigureAwait(false);

                if (handlerResult.Items != null && handlerResult.Items.Any())
                {
                    result.AddRange(handlerResult.Items);
                }

                if (handlerResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = handlerResult.ContinuationToken;
            }

            return result;
        }
    }
}
