/*
 * Answers queries against a cache of records, one reader class per cached type, all built on
 * CacheReader. Each constructor fixes the collection name the base reads from. By-id handlers call
 * GetById, which throws ObjectNotFoundException when the record is missing or fails an optional
 * match. List handlers give Find the shared filters plus a predicate on the record; Find applies
 * that predicate after the shared filters and before paging, so Count covers every match across
 * all pages.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedShippingItem.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;

namespace Backend.LegacyNetSuiteCache;

// One reader per cached type of the legacy NetSuite cache: by id, and lists filtered by the fields each query carries.
public class CachedCalendarEventReader : CacheReader<CachedCalendarEventModel>, ICachedCalendarEventReader
{
    /// <summary>
    /// The collection name passed to the base chooses the store collection this reader sees, and
    /// GetById builds its keys from it, as in "CachedCalendarEvents/{id}".
    /// </summary>
    public CachedCalendarEventReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedCalendarEvents")
    {
    }

    /// <summary>
    /// GetById does not look at IsDeleted, so a record flagged as deleted is still returned by its
    /// id.
    /// </summary>
    public Task<CachedCalendarEventModel> HandleAsync(CachedCalendarEventGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Is treats a null filter as no condition. IsGriffinHill is compared with whether
    /// GriffinHillStep is set, so true keeps events with a step and false keeps events without one,
    /// including those with no Model.
    /// </summary>
    public Task<PagedResult<CachedCalendarEventModel>> HandleAsync(CachedCalendarEventGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.OpportunityId, m.Model?.OpportunityId) && Is(query.IsGriffinHill, m.Model?.GriffinHillStep != null));
}

public class CachedCashSaleReader : CacheReader<CachedCashSaleModel>, ICachedCashSaleReader
{
    public CachedCashSaleReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedCashSales")
    {
    }

    /// <summary>
    /// The id alone is not enough: a cash sale whose CustomerId differs from the query's throws
    /// ObjectNotFoundException just like a missing one. A null query CustomerId matches only
    /// records whose CustomerId is also null.
    /// </summary>
    public Task<CachedCashSaleModel> HandleAsync(CachedCashSaleGetByIdQuery query) => GetById(query.Id, m => m.CustomerId == query.CustomerId);

    /// <summary>
    /// CustomerId is compared on the cache entry and SubscriptionId on its Model. CreatedOnOrAfter
    /// is checked against the record's own AggregateInfo.CreatedDate; a missing date compares as
    /// false, so such records drop out whenever that filter is set.
    /// </summary>
    public Task<PagedResult<CachedCashSaleModel>> HandleAsync(CachedCashSaleGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.CustomerId, m.CustomerId) && Is(query.SubscriptionId, m.Model?.SubscriptionId)
                && (query.CreatedOnOrAfter == null || m.Model?.AggregateInfo?.CreatedDate >= query.CreatedOnOrAfter));
}

public class CachedContactReader : CacheReader<CachedContactModel>, ICachedContactReader
{
    public CachedContactReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedContacts")
    {
    }

    public Task<CachedContactModel> HandleAsync(CachedContactGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// A missing Model or IsPrimaryContact flag counts as false, so a query for false also returns
    /// contacts without a Model.
    /// </summary>
    public Task<PagedResult<CachedContactModel>> HandleAsync(CachedContactGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.IsPrimaryContact, m.Model?.IsPrimaryContact == true));
}

public class CachedCurrencyReader : CacheReader<CachedCurrencyModel>, ICachedCurrencyReader
{
    public CachedCurrencyReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedCurrencies")
    {
    }

    public Task<CachedCurrencyModel> HandleAsync(CachedCurrencyGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Only IsDeleted is passed to Find, so apart from paging it is the single filter applied to
    /// currencies.
    /// </summary>
    public Task<PagedResult<CachedCurrencyModel>> HandleAsync(CachedCurrencyGetAllQuery query) =>
        Find(query.PageParameters, isDeleted: query.IsDeleted);
}

public class CachedCustomerReader : CacheReader<CachedCustomerModel>, ICachedCustomerReader
{
    public CachedCustomerReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedCustomers")
    {
    }

    public Task<CachedCustomerModel> HandleAsync(CachedCustomerGetByIdQuery query) => GetById(query.Id);

    public Task<PagedResult<CachedCustomerModel>> HandleAsync(CachedCustomerGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.EntityId, m.Model?.EntityId) && Is(query.UserId, m.Model?.UserId) && Is(query.Subsidiary, m.Model?.Subsidiary ?? 0)
                && (query.Email == null || string.Equals(query.Email, m.Model?.ContactInfo?.Email, StringComparison.OrdinalIgnoreCase)));
}

public class CachedCustomerDepositReader : CacheReader<CachedCustomerDepositModel>, ICachedCustomerDepositReader
{
    public CachedCustomerDepositReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedCustomerDeposits")
    {
    }

    public Task<CachedCustomerDepositModel> HandleAsync(CachedCustomerDepositGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// SalesOrderId is matched against the id of the deposit's SalesOrder reference, and a deposit
    /// without that reference matches only when the filter is null.
    /// </summary>
    public Task<PagedResult<CachedCustomerDepositModel>> HandleAsync(CachedCustomerDepositGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.SalesOrderId, m.Model?.SalesOrder?.Id));
}

public class CachedInvoiceReader : CacheReader<CachedInvoiceModel>, ICachedInvoiceReader
{
    public CachedInvoiceReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedInvoices")
    {
    }

    public Task<CachedInvoiceModel> HandleAsync(CachedInvoiceGetByIdQuery query) => GetById(query.Id);

    /// <summary>An invoice belongs to the sales order it was created from.</summary>
    public Task<PagedResult<CachedInvoiceModel>> HandleAsync(CachedInvoiceGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.SalesOrderId, m.Model?.CreatedFrom?.Id));
}

public class CachedItemReader : CacheReader<CachedItemModel>, ICachedItemReader
{
    public CachedItemReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedItems")
    {
    }

    public Task<CachedItemModel> HandleAsync(CachedItemGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// SubscriptionServiceSaleItemsForId: the service sale items billed at the frequency of that subscription item.
    /// </summary>
    public async Task<PagedResult<CachedItemModel>> HandleAsync(CachedItemGetAllQuery query)
    {
        // When SubscriptionServiceSaleItemsForId is set, the referenced item is loaded first. An
        // unknown id throws ObjectNotFoundException from GetById instead of returning an empty
        // page. Its Frequency is read once here so the predicate below doesn't reload it for every
        // record.
        var frequency = query.SubscriptionServiceSaleItemsForId == null ? null
            : (await GetById(query.SubscriptionServiceSaleItemsForId)).Model?.Frequency;
        // With that id set, a record is kept only if it is a ServiceSaleItem whose Frequency
        // equals the referenced item's: if that Frequency is F, only service sale items with
        // Frequency F come back. A referenced item without a Frequency yields no matches. Names,
        // when given, must also contain the item's Name.
        return await Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => In(query.Names, m.Model?.Name)
                && (query.SubscriptionServiceSaleItemsForId == null
                    || (frequency != null && m.Model?.Type == ItemTypeEnum.ServiceSaleItem && m.Model.Frequency == frequency)));
    }
}

public class CachedOpportunityReader : CacheReader<CachedOpportunityModel>, ICachedOpportunityReader
{
    public CachedOpportunityReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedOpportunities")
    {
    }

    public Task<CachedOpportunityModel> HandleAsync(CachedOpportunityGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Only the shared filters of Find apply; opportunities have no record-level conditions.
    /// </summary>
    public Task<PagedResult<CachedOpportunityModel>> HandleAsync(CachedOpportunityGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter);
}

public class CachedPartnerReader : CacheReader<CachedPartnerModel>, ICachedPartnerReader
{
    public CachedPartnerReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedPartners")
    {
    }

    public Task<CachedPartnerModel> HandleAsync(CachedPartnerGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Every set filter must hold. UserId and PartnerCode must match exactly, and Subsidiary uses
    /// ?? 0 as for customers. HasUserId true keeps partners with a non-empty UserId, and false
    /// keeps those with a null or empty one. Email is compared ignoring case.
    /// </summary>
    public Task<PagedResult<CachedPartnerModel>> HandleAsync(CachedPartnerGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.UserId, m.Model?.UserId) && Is(query.Subsidiary, m.Model?.Subsidiary ?? 0)
                && Is(query.PartnerCode, m.Model?.PartnerCode) && Is(query.HasUserId, !string.IsNullOrEmpty(m.Model?.UserId))
                && (query.Email == null || string.Equals(query.Email, m.Model?.ContactInfo?.Email, StringComparison.OrdinalIgnoreCase)));
}

public class CachedSalesOrderReader : CacheReader<CachedSalesOrderModel>, ICachedSalesOrderReader
{
    public CachedSalesOrderReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedSalesOrders")
    {
    }

    public Task<CachedSalesOrderModel> HandleAsync(CachedSalesOrderGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// CustomerId and PartnerId are compared with the ids of the order's Customer and Partner
    /// references, so a missing reference matches only when that filter is null.
    /// </summary>
    public Task<PagedResult<CachedSalesOrderModel>> HandleAsync(CachedSalesOrderGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.CustomerId, m.Model?.Customer?.Id) && Is(query.PartnerId, m.Model?.Partner?.Id));
}

public class CachedShippingItemReader : CacheReader<CachedShippingItemModel>, ICachedShippingItemReader
{
    public CachedShippingItemReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedShippingItems")
    {
    }

    public Task<CachedShippingItemModel> HandleAsync(CachedShippingItemGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// No IsDeleted filter is passed. The query's ModifiedOnOrAfter becomes the cache modification
    /// date, which is checked against the cache entry's LastModifiedDate and not the record's.
    /// Named arguments are needed because isDeleted is skipped. Inactive treats a missing flag as
    /// false.
    /// </summary>
    public Task<PagedResult<CachedShippingItemModel>> HandleAsync(CachedShippingItemGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, cacheModifiedOnOrAfter: query.ModifiedOnOrAfter,
            match: m => Is(query.Subsidiary, m.Model?.Subsidiary ?? 0) && Is(query.ShippingMethod, m.Model?.ShippingMethod)
                && Is(query.ShippingCarrier, m.Model?.ShippingCarrier) && Is(query.Inactive, m.Model?.Inactive == true));
}

public class CachedSubscriptionReader : CacheReader<CachedSubscriptionModel>, ICachedSubscriptionReader
{
    public CachedSubscriptionReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedSubscriptions")
    {
    }

    public Task<CachedSubscriptionModel> HandleAsync(CachedSubscriptionGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// All set filters must hold together, so CustomerId and CustomerIds narrow each other:
    /// CustomerId "c1" with CustomerIds ["c2"] matches nothing. ItemIds is checked against the
    /// subscription's Item id, and HasErrorMessage against whether ErrorMessage is non-empty.
    /// NextDate bounds are inclusive at both ends, and a subscription with no NextDate is dropped
    /// whenever either bound is set.
    /// </summary>
    public Task<PagedResult<CachedSubscriptionModel>> HandleAsync(CachedSubscriptionGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter,
            m => Is(query.CustomerId, m.Model?.CustomerId) && In(query.CustomerIds, m.Model?.CustomerId)
                && Is(query.IsTerminated, m.Model?.IsTerminated == true) && In(query.ItemIds, m.Model?.Item?.Id)
                && Is(query.HasErrorMessage, !string.IsNullOrEmpty(m.Model?.ErrorMessage))
                && (query.NextDateOnOrAfter == null || m.Model?.NextDate >= query.NextDateOnOrAfter)
                && (query.NextDateOnOrBefore == null || m.Model?.NextDate <= query.NextDateOnOrBefore));
}

public class CachedVendorReader : CacheReader<CachedVendorModel>, ICachedVendorReader
{
    public CachedVendorReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedVendors")
    {
    }

    public Task<CachedVendorModel> HandleAsync(CachedVendorGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Vendors use only the shared filters of Find, with no condition on the record itself.
    /// </summary>
    public Task<PagedResult<CachedVendorModel>> HandleAsync(CachedVendorGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter);
}

public class CachedVendorBillReader : CacheReader<CachedVendorBillModel>, ICachedVendorBillReader
{
    public CachedVendorBillReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedVendorBills")
    {
    }

    public Task<CachedVendorBillModel> HandleAsync(CachedVendorBillGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// Only Ids, IsDeleted and CacheModifiedOnOrAfter narrow vendor bills. Paging comes from
    /// PageParameters, with 100 items per page when MaxItemCount is null.
    /// </summary>
    public Task<PagedResult<CachedVendorBillModel>> HandleAsync(CachedVendorBillGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter);
}

public class CachedVendorPaymentReader : CacheReader<CachedVendorPaymentModel>, ICachedVendorPaymentReader
{
    public CachedVendorPaymentReader(LegacyNetSuiteCacheStore store)
        : base(store, "CachedVendorPayments")
    {
    }

    public Task<CachedVendorPaymentModel> HandleAsync(CachedVendorPaymentGetByIdQuery query) => GetById(query.Id);

    /// <summary>
    /// A ContinuationToken is read as the number of matches to skip, so passing back the token from
    /// one page returns the next page. A token that doesn't parse as a number starts again at the
    /// first match.
    /// </summary>
    public Task<PagedResult<CachedVendorPaymentModel>> HandleAsync(CachedVendorPaymentGetAllQuery query) =>
        Find(query.PageParameters, query.Ids, query.IsDeleted, query.CacheModifiedOnOrAfter);
}
