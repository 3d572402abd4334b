/*
 * Checks the cache readers by resolving them from the host's service container and calling
 * HandleAsync directly, without HTTP, against the data file named in the class summary. Each
 * reader answers get-by-id and get-all queries. A get-by-id scoped to a customer throws when the
 * record belongs to another customer. Get-all pages with a continuation token that is fed back
 * into the next query.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Queries;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Infrastructure;
using Bratalor.LegacyNetSuiteCache.Domain.CachedSubscription.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Tests;

/// <summary>
/// The cache readers as the host creates them (Central's Invoice area, their caller, is not in the build yet),
/// answering from Backend/Data/legacy-netsuite-cache.json.
/// </summary>
[Collection("host")]
public class LegacyNetSuiteCacheTests
{
    private readonly HostFixture host;

    public LegacyNetSuiteCacheTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Resolves the reader as the host registers it, so the test covers the registration as well;
    /// GetRequiredService throws if none is registered.
    /// </summary>
    private T Reader<T>() => host.App.Services.GetRequiredService<T>();

    [Fact]
    public async Task ReadsACashSaleOfItsCustomerOnly()
    {
        var sale = await Reader<ICachedCashSaleReader>().HandleAsync(new CachedCashSaleGetByIdQuery { CustomerId = "1001", Id = "5001" });
        Assert.Equal("CS-5001", sale.Model.Number);
        Assert.Equal(52.92, sale.Model.Total);
        Assert.Equal("Anytown", sale.Model.BillingAddressFull.City);
        // The same sale id under customer 1002 throws not-found, so a known id alone does not
        // reach another customer's record.
        await Assert.ThrowsAsync<ObjectNotFoundException>(() => Reader<ICachedCashSaleReader>().HandleAsync(new CachedCashSaleGetByIdQuery { CustomerId = "1002", Id = "5001" }));
    }

    [Fact]
    public async Task PagesTheCashSalesOfACustomer()
    {
        var reader = Reader<ICachedCashSaleReader>();
        // A MaxItemCount of 1 splits the two sales of customer 1001 over two pages.
        var first = await reader.HandleAsync(new CachedCashSaleGetAllQuery { CustomerId = "1001", IsDeleted = false, PageParameters = new PageParametersModel { MaxItemCount = 1 } });
        // The first page's token is passed back so the read resumes after sale 5001.
        var second = await reader.HandleAsync(new CachedCashSaleGetAllQuery { CustomerId = "1001", IsDeleted = false, PageParameters = new PageParametersModel { MaxItemCount = 1, ContinuationToken = first.ContinuationToken } });
        Assert.Equal(new[] { "5001", "5002" }, first.Items.Concat(second.Items).Select(s => s.Id));
        // A null token on the last page means there is nothing more to read.
        Assert.Null(second.ContinuationToken);
        // Customer 1002 has no cash sales in the data, so the reader returns an empty list rather
        // than throwing; no page parameters are set here.
        Assert.Empty((await reader.HandleAsync(new CachedCashSaleGetAllQuery { CustomerId = "1002" })).Items);
    }

    [Fact]
    public async Task ReadsTheSubscriptionThatCentralMapsFrom()
    {
        var subscription = await Reader<ICachedSubscriptionReader>().HandleAsync(new CachedSubscriptionGetByIdQuery { Id = "3001" });
        Assert.Equal("1001", subscription.Model.CustomerId);
        // Selects subscriptions whose next date is on or after the given day and that include item
        // 2001; Assert.Single requires exactly one match.
        var due = await Reader<ICachedSubscriptionReader>().HandleAsync(new CachedSubscriptionGetAllQuery { NextDateOnOrAfter = new DateTime(2022, 7, 1), ItemIds = new[] { "2001" } });
        Assert.Equal("3001", Assert.Single(due.Items).Id);
    }

    [Theory]
    [InlineData(null, null, 2)]
    [InlineData(false, null, 1)]
    [InlineData(null, "SEAN@example.ie", 1)]
    [InlineData(false, "sean@example.ie", 0)]
    public async Task FiltersCustomersByDeletedAndEmail(bool? isDeleted, string email, int count)
    {
        // The four cases show how the filters combine. No filter gives both customers, and
        // IsDeleted false leaves one. The email matches in any letter case. The not-deleted
        // customer is not the one with that email, so both filters together give none.
        var result = await Reader<ICachedCustomerReader>().HandleAsync(new CachedCustomerGetAllQuery { IsDeleted = isDeleted, Email = email });
        Assert.Equal(count, result.Items.Count());
    }

    [Fact]
    public async Task FiltersInvoicesBySalesOrderAndItemsByName()
    {
        // Exactly one invoice is tied to sales order 6001, and its transaction number is read from
        // the model.
        Assert.Equal("INV-7001", Assert.Single((await Reader<ICachedInvoiceReader>().HandleAsync(new CachedInvoiceGetAllQuery { SalesOrderId = "6001" })).Items).Model.TransactionNumber);
        // Names narrows the sale items of subscription service 2001; of the two names asked for,
        // only item 2002 comes back.
        var items = await Reader<ICachedItemReader>().HandleAsync(new CachedItemGetAllQuery { SubscriptionServiceSaleItemsForId = "2001", Names = new[] { "Pro Support Monthly", "Scanner" } });
        Assert.Equal("2002", Assert.Single(items.Items).Id);
    }
}
