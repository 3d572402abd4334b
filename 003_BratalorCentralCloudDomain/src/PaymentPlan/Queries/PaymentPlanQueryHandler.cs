/*
 * Answers payment-plan queries by reading Chargify subscriptions through the subscription client
 * and turning them into payment-plan models with the mapper. The get-by-id query fetches and maps
 * one subscription. The details query also loads the subscription's earliest invoice to get the
 * financed amount, payments and refunds. The get-all query fills in defaults on the incoming query
 * object and checks its flags. It then either narrows Chargify by product, state and date range
 * and reads one page or every page, or, when a customer id is given, reads every page for that
 * customer and sorts and filters in memory. Filters Chargify cannot express (status,
 * processability, next billing date) run after mapping, which is why they need the unpaged path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Chargify.Domain.Subscription.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ChargifySubscriptionSortEnum = Bratalor.Chargify.Domain.Subscription.Queries.SubscripitonSortFieldEnum;
using ChargifySubscriptionDateFieldEnum = Bratalor.Chargify.Domain.Subscription.Models.SubscriptionDateFieldEnum;
using ChargifySortEnum = Bratalor.Chargify.Domain.Common.Models.SortEnum;
using ChargifySortMapper = Bratalor.Central.Cloud.Domain.Common.ChargifySortMapper;
using ChargifyInvoiceDateFieldEnum = Bratalor.Chargify.Domain.Invoice.Models.InvoiceDateFieldEnum;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Queries
{
    /// <summary>
    /// Read-only query side for payment plans; each HandleAsync overload serves one query type and
    /// they share the injected clients, mapper and configuration.
    /// </summary>
    public class PaymentPlanQueryHandler : IPaymentPlanQueryHandler
    {
        private readonly ISubscriptionWebClient subscriptionWebClient;
        private readonly PaymentPlanMapper paymentPlanMapper;
        /// <summary>
        /// Supplies ChargifyPaymentPlanProductId, the Chargify product that marks a subscription as
        /// a payment plan; it is parsed with long.Parse wherever it is used.
        /// </summary>
        private readonly ICommonConfiguration commonConfiguration;
        private readonly IInvoiceWebClient invoiceWebClient;

        public PaymentPlanQueryHandler(ISubscriptionWebClient subscriptionWebClient, PaymentPlanMapper paymentPlanMapper, 
            ICommonConfiguration commonConfiguration, IInvoiceWebClient invoiceWebClient)
        {
            this.subscriptionWebClient = subscriptionWebClient;
            this.paymentPlanMapper = paymentPlanMapper;
            this.commonConfiguration = commonConfiguration;
            this.invoiceWebClient = invoiceWebClient;
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The id must be numeric: long.Parse below throws FormatException for text such as
            // "abc" and OverflowException past the long range.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var subscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery
            {
                Id = long.Parse(query.Id)
            }, cancellationToken).ConfigureAwait(false);

            var model = await paymentPlanMapper.MapAsync(subscription).ConfigureAwait(false);

            // A null from the mapper is reported as not found rather than returned to the caller.
            if (model == null)
            {
                throw new ObjectNotFoundException($"PaymentPlan {query.Id} not found.");
            }
            
            return model;
        }

        /// <summary>
        /// Mutates the passed query (CustomerId, Statuses, SortDirection, Sort, Paged,
        /// PageParameters), so callers should not reuse it expecting the original values.
        /// </summary>
        public async Task<PagedResult<PaymentPlanModel>> HandleAsync(PaymentPlanGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(commonConfiguration.ChargifyPaymentPlanProductId, nameof(commonConfiguration.ChargifyPaymentPlanProductId));
            
            // Either bound alone counts as a date filter; the two kinds are checked against each
            // other below.
            var isCreatedFilter = query.CreatedBefore != null || query.CreatedOnOrAfter != null;
            var isModifiedFilter = query.ModifiedBefore != null || query.ModifiedOnOrAfter != null;

            // An empty customer id is normalised to null so every later check only has to test for
            // null.
            if(string.IsNullOrEmpty(query.CustomerId))
            {
                query.CustomerId = null;
            }
            
            // An empty status list means no status filter; nulling it keeps a paged query with
            // Statuses = [] from being rejected below.
            if (query.Statuses == null || !query.Statuses.Any())
            {
                query.Statuses = null;
            }

            // Default order is newest created first.
            if (query.SortDirection == null)
            {
                query.SortDirection = SortDirectionEnum.Desc;
            }

            if (query.Sort == null)
            {
                query.Sort = PaymentPlanSortEnum.CreatedDate;
            }

            
            
            // The Chargify query carries a single DateField, so only one date range can be pushed
            // to it. The check runs before the customer branch, so that path rejects the
            // combination too.
            if (isCreatedFilter && isModifiedFilter)
            {
                throw new InvalidOperationException($"Cannot use Created and Modified filter together.");
            }

            // The customer path gathers every page itself and sorts in memory, so it is forced
            // unpaged and skips the paged restrictions below.
            if (query.CustomerId != null)
            {
                query.Paged = false; // Force to use non paged version
            }

            // These options are applied in memory after mapping. On a single page they would only
            // sort or filter that page, so they are allowed only when every page is fetched.
            if (query.Paged)
            {
                if (query.Sort == PaymentPlanSortEnum.NextBillingDate)
                {
                    throw new InvalidOperationException("Sort by NextBillingDate is not allow unless Paged is false");
                }

                if (query.Statuses != null)
                {
                    throw new InvalidOperationException("Statuses is not allow unless Paged is false");
                }

                if (query.NextBillingDateBefore != null)
                {
                    throw new InvalidOperationException("NextBillingDateBefore is not allow unless Paged is false");
                }

                if (query.NextBillingDateOnOrAfter != null)
                {
                    throw new InvalidOperationException("NextBillingDateOnOrAfter is not allow unless Paged is false");
                }
            }

            // Everything for the customer comes back in one result with no continuation token.
            if (query.CustomerId != null)
            {
                var list = await GetAllWithCustomerIdAsync(query, cancellationToken).ConfigureAwait(false);

                return new PagedResult<PaymentPlanModel>
                {
                    ContinuationToken = null,
                    Items = list ?? new List<PaymentPlanModel>()
                };
            }
            
            // state is sent to Chargify as the subscription state filter; null means no state
            // filter.
            string? state = null;
            var metadata = new Dictionary<string, string>();
            if (query.CanProcess != null)
            {
                // Processable plans (Active, PastDue, Error) are found among on_hold
                // subscriptions. CanProcess false spans more than one state, so it cannot be
                // narrowed here.
                if (query.CanProcess.Value)
                {
                    state = "on_hold";
                }
                //else We have to filter it after we retrieve the payment plans
            }

            // Statuses can only be non-null here when unpaged. Example: [Completed, Canceled] uses
            // state canceled, [Active, PastDue] uses on_hold, and a mixed list such as [Active,
            // Completed] keeps whatever state CanProcess chose and relies on the status filter
            // after mapping.
            if (query.Statuses != null)
            {
                if (query.Statuses.All(s => s == PaymentPlanStatusEnum.Completed || s == PaymentPlanStatusEnum.Canceled))
                {
                    if (query.CanProcess != null && query.CanProcess.Value)
                    {
                        // Completed or canceled plans cannot be processed
                        return new PagedResult<PaymentPlanModel>
                        {
                            Items = new List<PaymentPlanModel>(),
                            ContinuationToken = null,
                            Count = 0
                        };
                    }
                    
                    // This overrides an on_hold chosen from CanProcess; that case has already
                    // returned empty when CanProcess is true.
                    state = "canceled";
                }
                else if (query.Statuses.All(s => s != PaymentPlanStatusEnum.Completed && s != PaymentPlanStatusEnum.Canceled))
                {
                    state = "on_hold";
                }
                //else We have to filter it after we retrieve the payment plans
            }
            
            // CustomerId is always null here, because the customer case returned above.
            // PageParameters is used as given for a paged call and replaced in the unpaged loop.
            var baseQuery = new SubscriptionGetAllQuery
            {
                Sort = ChargifySortMapper.Map(query.SortDirection),
                SortField = query.Sort == PaymentPlanSortEnum.NextBillingDate ? GetChargifySort(PaymentPlanSortEnum.CreatedDate) : GetChargifySort(query.Sort), // We have to do query by CreatedDate and then do the sort to replicate others services sort
                PageParameters = query.PageParameters,
                CustomerId =  string.IsNullOrEmpty(query.CustomerId) ? null : long.Parse(query.CustomerId),
                ProductId = long.Parse(commonConfiguration.ChargifyPaymentPlanProductId),
                State = state,
                Metafields = !metadata.Any() ? null : metadata
            };

            // With no date filter neither case matches, and no DateField or range is sent.
            switch (isCreatedFilter)
            {
                case true:
                    baseQuery.DateField = ChargifySubscriptionDateFieldEnum.Created;
                    baseQuery.StartDateTime = query.CreatedOnOrAfter;
                    baseQuery.EndDateTime = query.CreatedBefore;
                    break;
                case false when isModifiedFilter:
                    baseQuery.DateField = ChargifySubscriptionDateFieldEnum.Updated;
                    baseQuery.StartDateTime = query.ModifiedOnOrAfter;
                    baseQuery.EndDateTime = query.ModifiedBefore;
                    break;
            } 
            

            // Placeholder; both branches below replace it.
            var baseResult = new PagedResult<Bratalor.Chargify.Domain.Subscription.Models.SubscriptionModel>();
            
            if (query.Paged)
            {
                baseResult = await subscriptionWebClient.HandleAsync(baseQuery, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // Reads pages of 100, following Chargify's continuation token until it comes back
                // null. All matching subscriptions are held in memory, in the order Chargify
                // returned them.
                string? continuationToken = null;
                var baseResultList = new List<SubscriptionModel>();
                
                while (true)
                {
                    baseQuery.PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    };
                    
                    var subscriptionPage = await subscriptionWebClient.HandleAsync(baseQuery, cancellationToken).ConfigureAwait(false);

                    // An empty page is skipped, but the loop still follows its token.
                    if (subscriptionPage.Items != null && subscriptionPage.Items.Any())
                    {
                        baseResultList.AddRange(subscriptionPage.Items);
                    }
                            
                    if (subscriptionPage.ContinuationToken == null)
                    {
                        break;
                    }
                            
                    continuationToken = subscriptionPage.ContinuationToken;
                }

                baseResult = new PagedResult<SubscriptionModel>
                {
                    Items = baseResultList,
                    ContinuationToken = null
                };
            }
            

            // items can be null when there were no subscriptions, so every filter below is
            // guarded.
            var items = await paymentPlanMapper.MapAllWithMetadataAsync(baseResult.Items).ConfigureAwait(false);

            if (items != null && items.Any())
            {
                // This also runs in paged mode, so a page can hold fewer plans than MaxItemCount.
                // When CanProcessIncludeAllStatuses is true, only the on_hold state filter
                // applies, so every on_hold plan is returned whatever its status.
                if (query.CanProcess != null && query.CanProcessIncludeAllStatuses == false)
                {
                    // Filter the results to just subscriptions that can be processed or cannot be processes
                    items = items.Where(i => CanProcessStatus(i.Status) == query.CanProcess.Value).ToList();
                }

                if (!query.Paged)
                {
                    // Chargify was queried by created date, so the next-billing-date order is
                    // built here. A plan with a null NextBillingDate sorts first ascending and
                    // last descending.
                    if (query.Sort == PaymentPlanSortEnum.NextBillingDate)
                    {
                        switch (query.SortDirection == SortDirectionEnum.Asc)
                        {
                            case true:
                                items = items.OrderBy(i => i.NextBillingDate).ToList();
                                break;
                            case false:
                                items = items.OrderByDescending(i => i.NextBillingDate).ToList();
                                break;
                        }
                    }
                    
                    // Needed for the mixed-status case, and to keep only the requested statuses
                    // within the chosen state.
                    if (query.Statuses != null && query.Statuses.Any())
                    {
                        // Filter the results to just the payment plans with the Status in the query
                        items = items.Where(i => query.Statuses.Contains(i.Status)).ToList();
                    }
                    
                    // The bound is strict. Plans with no next billing date fail both
                    // NextBillingDate bounds and are dropped.
                    if (query.NextBillingDateBefore != null)
                    {
                        items = items.Where(i => i.NextBillingDate.HasValue && i.NextBillingDate.Value < query.NextBillingDateBefore.Value && i.NextBillingDate.HasValue).ToList();
                    }
                    
                    if (query.NextBillingDateOnOrAfter != null)
                    {
                        items = items.Where(i => i.NextBillingDate.HasValue && i.NextBillingDate.Value >= query.NextBillingDateOnOrAfter.Value && i.NextBillingDate.HasValue).ToList();
                    }
                }
            }

            // ContinuationToken is Chargify's token for a paged query and null for an unpaged one;
            // Count is not set on this path.
            return new PagedResult<PaymentPlanModel>
            {
                Items = items,
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        /// <summary>
        /// Only Active, PastDue and Error count as processable; every other status, including
        /// Completed and Canceled, gives false.
        /// </summary>
        private bool CanProcessStatus(PaymentPlanStatusEnum status)
        {
            return status switch
            {
                PaymentPlanStatusEnum.Active or PaymentPlanStatusEnum.PastDue or PaymentPlanStatusEnum.Error => true,
                _ => false
            };
        }

        /// <summary>
        /// Only created and last-modified dates have a Chargify sort field. NextBillingDate and any
        /// other value give null, so no sort field is sent.
        /// </summary>
        private ChargifySubscriptionSortEnum? GetChargifySort(PaymentPlanSortEnum? sort)
        {
            if (sort == null)
            {
                return null;
            }
            
            return sort.Value switch
            {
                PaymentPlanSortEnum.LastModifiedDate => ChargifySubscriptionSortEnum.UpdatedAt,
                PaymentPlanSortEnum.CreatedDate => ChargifySubscriptionSortEnum.CreatedAt,
                _ => null
            };
        }

        /// <summary>
        /// Collects every payment plan of one customer, then applies the sort and all filters of
        /// the query in memory. It returns a list, possibly empty, never null.
        /// </summary>
        private async Task<IEnumerable<PaymentPlanModel>> GetAllWithCustomerIdAsync(PaymentPlanGetAllQuery query, CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

            // Written back to the caller's query object.
            query.Paged = true;

            var result = new List<PaymentPlanModel>();

            string? continuationToken = null;
            while (true)
            {
                // Pages of 200, following the continuation token until it is null.
                query.PageParameters = new PageParametersModel()
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 200
                };

                // The processability filter is pushed into each page only when
                // CanProcessIncludeAllStatuses is false; otherwise it is handled further down.
                var page = await GetAllPagedWithCustomerIdAsync(query.CustomerId, query.CanProcessIncludeAllStatuses == false ? query.CanProcess : null, query.PageParameters, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    result.AddRange(page.Items);
                }

                if (page.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = page.ContinuationToken;
            }

            // SortDirection was defaulted to Desc by the caller, so the else branch is the
            // ascending case. Any sort other than LastModifiedDate or NextBillingDate falls back
            // to the created date.
            if (result.Any())
            {
                if (query.SortDirection == SortDirectionEnum.Desc)
                {
                    switch (query.Sort)
                    {
                        case PaymentPlanSortEnum.LastModifiedDate:
                        {
                            result = result.OrderByDescending(p => p.AggregateInfo.LastModifiedDate).ToList();
                            break;
                        }
                        case PaymentPlanSortEnum.NextBillingDate:
                        {
                            result = result.OrderByDescending(p => p.NextBillingDate).ToList();
                            break;
                        }
                        default:
                        {
                            result = result.OrderByDescending(p => p.AggregateInfo.CreatedDate).ToList();
                            break;
                        }
                    }
                }
                else
                {
                    switch (query.Sort)
                    {
                        case PaymentPlanSortEnum.LastModifiedDate:
                        {
                            result = result.OrderBy(p => p.AggregateInfo.LastModifiedDate).ToList();
                            break;
                        }
                        case PaymentPlanSortEnum.NextBillingDate:
                        {
                            result = result.OrderBy(p => p.NextBillingDate).ToList();
                            break;
                        }
                        default:
                        {
                            result = result.OrderBy(p => p.AggregateInfo.CreatedDate).ToList();
                            break;
                        }
                    }
                }
                
                // Created and modified ranges are both handled here, but the caller has already
                // rejected a query that uses both kinds.
                if (query.ModifiedBefore.HasValue)
                {
                    result = result
                        .Where(p => p.AggregateInfo.LastModifiedDate < query.ModifiedBefore).ToList();
                }

                if (query.ModifiedOnOrAfter.HasValue)
                {
                    result = result
                        .Where(p => p.AggregateInfo.LastModifiedDate >= query.ModifiedOnOrAfter).ToList();
                }

                if (query.CreatedBefore.HasValue)
                {
                    result = result
                        .Where(p => p.AggregateInfo.CreatedDate < query.CreatedBefore).ToList();
                }

                if (query.CreatedOnOrAfter.HasValue)
                {
                    result = result
                        .Where(p => p.AggregateInfo.CreatedDate >= query.CreatedOnOrAfter).ToList();
                }

                // Repeats the per-page filter with the same predicate, so the set of plans is
                // unchanged by it.
                if (query.CanProcess != null && query.CanProcessIncludeAllStatuses == false)
                {
                    result = result.Where(i => CanProcessStatus(i.Status) == query.CanProcess.Value).ToList(); // Filter the results to just subscriptions that can be processed or cannot be processed
                }

                // Example: CanProcess true with CanProcessIncludeAllStatuses true keeps Active,
                // PastDue, Error and any other non-final status, dropping only Completed and
                // Canceled.
                if (query.CanProcess == true && query.CanProcessIncludeAllStatuses)
                {
                    result = result.Where(i => i.Status != PaymentPlanStatusEnum.Completed && i.Status != PaymentPlanStatusEnum.Canceled).ToList(); // Plans on hold in any status, as the on_hold state filter gives without a customer id
                }

                // Same key and direction as the sort above; the order is unchanged.
                if (query.Sort == PaymentPlanSortEnum.NextBillingDate)
                {
                    switch (query.SortDirection == SortDirectionEnum.Asc)
                    {
                        case true:
                            result = result.OrderBy(i => i.NextBillingDate).ToList();
                            break;
                        case false:
                            result = result.OrderByDescending(i => i.NextBillingDate).ToList();
                            break;
                    }
                }

                if (query.Statuses != null && query.Statuses.Any())
                {
                    result = result.Where(i => query.Statuses.Contains(i.Status)).ToList(); // Filter the results to just the payment plans with the Status in the query
                }

                // Strict upper bound; plans without a next billing date are removed by either
                // bound.
                if (query.NextBillingDateBefore != null)
                {
                    result = result.Where(i => i.NextBillingDate.HasValue && i.NextBillingDate.Value < query.NextBillingDateBefore.Value).ToList();
                }

                if (query.NextBillingDateOnOrAfter != null)
                {
                    result = result.Where(i => i.NextBillingDate.HasValue && i.NextBillingDate.Value >= query.NextBillingDateOnOrAfter.Value).ToList();
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Queries Chargify by customer alone, so the product match is done after fetching. A page
        /// can therefore shrink, or become empty, while its continuation token still points onward.
        /// </summary>
        private async Task<PagedResult<PaymentPlanModel>> GetAllPagedWithCustomerIdAsync(string? customerId, bool? canProcess ,PageParametersModel? pageParameters, CancellationToken cancellationToken)
        {
            var baseQuery = new SubscriptionGetAllQuery
            {
                PageParameters = pageParameters,
                CustomerId =  long.Parse(customerId!)
            };
            
            var baseResult = await subscriptionWebClient.HandleAsync(baseQuery, cancellationToken).ConfigureAwait(false);

            if (baseResult.Items != null && baseResult.Items.Any())
            {
                // A subscription with no Product gives a null id, never equals the configured
                // product and is dropped.
                baseResult.Items = baseResult.Items.Where(x => x.Product?.Id == long.Parse(commonConfiguration.ChargifyPaymentPlanProductId));
            }
            
            var modelList = await paymentPlanMapper.MapAllAsync(baseResult.Items).ConfigureAwait(false);

            // A null model list stays null through the ?. call and is handled as an empty page by
            // the caller.
            if (canProcess != null)
            {
                modelList = modelList?.Where(i => CanProcessStatus(i.Status) == canProcess.Value).ToList(); // Filter the results to just subscriptions that can be processed or cannot be processed
            }
            
            return new PagedResult<PaymentPlanModel>
            {
                Items = modelList,
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        /// <summary>
        /// Same lookup and not-found rule as the plain get-by-id query. It then reads the plan's
        /// first invoice, which must exist, to fill the financed amount, payments and refunds.
        /// </summary>
        public async Task<PaymentPlanWithDetailsModel> HandleAsync(PaymentPlanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var model = new PaymentPlanWithDetailsModel();
            
            var subscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery
            {
                Id = long.Parse(query.Id)
            }, cancellationToken).ConfigureAwait(false);

            model.PaymentPlan = await paymentPlanMapper.MapAsync(subscription).ConfigureAwait(false);

            if (model.PaymentPlan == null)
            {
                throw new ObjectNotFoundException($"PaymentPlan {query.Id} not found.");
            }

            // Ascending by creation date with one item per page returns the earliest invoice of
            // the subscription.
            var firstInvoice = (await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
            {
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 1
                },
                SubscriptionId = long.Parse(model.PaymentPlan.Id),
                Sort = ChargifySortEnum.Asc,
                DateField = ChargifyInvoiceDateFieldEnum.Created
            }, cancellationToken).ConfigureAwait(false)).Items?.FirstOrDefault();

            // A plan without any invoice is reported as not found as a whole, not returned without
            // details.
            if (firstInvoice == null)
            {
                throw new ObjectNotFoundException($"First invoice for payment plan {model.PaymentPlan.Id} not found.");
            }
            
            // The invoice is loaded again by its Uid; the total, payments and refunds below are
            // read from this result, not from the list item.
            var invoice = await invoiceWebClient.HandleAsync(new InvoiceGetByIdQuery
            {
                Uid = firstInvoice.Uid
            }, cancellationToken).ConfigureAwait(false);

            // The first invoice's total is taken as the amount that was financed.
            model.FinancedAmount = invoice.TotalAmount;
            
            if (invoice.Payments != null && invoice.Payments.Any())
            {
                // Payments are listed newest first. When the invoice has none, Payments keeps the
                // model's default value.
                var supportPaymentList = invoice.Payments.Select(p =>
                {
                    var c = paymentPlanMapper.Map(p);

                    return c;
                }).OrderByDescending(p => p.CreatedDate).ToList();
                
                model.Payments = supportPaymentList;
            }
            
            if (invoice.Refunds != null && invoice.Refunds.Any())
            {
                // Refunds keep the order the invoice returned them in and are not re-sorted.
                var supportPaymentList = invoice.Refunds.Select(p =>
                    {
                        var c = paymentPlanMapper.Map(p);

                        return c;
                    }).ToList();

                model.Refunds = supportPaymentList;
            }

            return model;
        }
    }
}
