// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Coupon.Models;
using Bratalor.Chargify.Domain.CreditNote.Models;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Chargify.Domain.PaymentProfile.Models;
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.ProductFamily.Models;
using Bratalor.Chargify.Domain.Site.Models;
using Bratalor.Chargify.Domain.Subscription.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain;

/// <summary>
/// One billing site held in memory (register as a singleton). The catalogue (families, products,
/// components, price points, coupons) is filled by whoever sets the site up; the back end's calls
/// add customers, subscriptions, invoices, payment profiles, metadata and metafields.
/// No payment is ever collected: only MarkInvoicePaid, which the product never calls, pays an invoice.
/// </summary>
public class ChargifyStore
{
    private readonly object gate = new();
    private long lastId = 1000;

    public List<ProductFamilyModel> ProductFamilies { get; } = new();
    public List<ProductModel> Products { get; } = new();
    public List<ProductPricePointModel> ProductPricePoints { get; } = new();
    public List<ComponentModel> Components { get; } = new();
    public List<ComponentPricePointModel> ComponentPricePoints { get; } = new();
    public List<CouponModel> Coupons { get; } = new();
    public List<CustomerModel> Customers { get; } = new();
    public List<PaymentProfileModel> PaymentProfiles { get; } = new();
    public List<SubscriptionModel> Subscriptions { get; } = new();
    public List<SubscriptionComponentModel> SubscriptionComponents { get; } = new();
    public List<InvoiceModel> Invoices { get; } = new();
    public List<CreditNoteModel> CreditNotes { get; } = new();
    public List<MetadataModel> Metadata { get; } = new();
    public List<MetafieldModel> Metafields { get; } = new();
    public List<ReasonCode.ReasonCodeModel> ReasonCodes { get; } = new();
    public SiteModel Site { get; } = new() { Currency = "USD" };

    /// <summary>The catalogue comes from whoever sets the site up (a data file of the host), when there is one.</summary>
    public ChargifyStore(IChargifyCatalogue catalogue = null)
    {
        catalogue?.LoadInto(this);
    }

    public long NewId() => Interlocked.Increment(ref lastId);

    public T Read<T>(Func<T> read)
    {
        lock (gate)
        {
            return read();
        }
    }

    public T Find<T>(IEnumerable<T> items, Func<T, bool> match, string what) =>
        items.FirstOrDefault(match) ?? throw new ObjectNotFoundException(what + " is not found.");

    /// <summary>The continuation token is the number of the page, as the service's page parameter (the first is 1); 20 items a page unless asked otherwise.</summary>
    public static PagedResult<T> Page<T>(IEnumerable<T> items, PageParametersModel pageParameters)
    {
        var all = items.ToList();
        var number = int.TryParse(pageParameters?.ContinuationToken, out var asked) && asked > 1 ? asked : 1;
        var take = pageParameters?.MaxItemCount ?? 20;
        var skip = (number - 1) * take;
        var page = all.Skip(skip).Take(take).ToList();
        return new PagedResult<T> { Items = page, Count = page.Count, ContinuationToken = skip + take < all.Count ? (number + 1).ToString() : null };
    }

    /// <summary>The service's clock: its times are whole seconds, in UTC.</summary>
    public static DateTime Now
    {
        get
        {
            var now = DateTime.UtcNow;
            return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        }
    }

    public static IEnumerable<T> Sort<T>(IEnumerable<T> items, Func<T, DateTime> key, SortEnum? sort) =>
        sort is SortEnum.Desc or SortEnum.Descending or SortEnum.CreatedAtDesc ? items.OrderByDescending(key) : items.OrderBy(key);

    /// <summary>For tests only: records a payment of the invoice's due amount and sets it paid.</summary>
    public InvoiceModel MarkInvoicePaid(string invoiceUid) => Read(() =>
    {
        var invoice = Find(Invoices, i => i.Uid == invoiceUid, "Invoice " + invoiceUid);
        var due = invoice.TotalAmount - invoice.CreditAmount - invoice.Payments.Sum(p => p.AppliedAmount);
        invoice.Payments.Add(new InvoicePaymentModel { TransactionId = NewId(), TransactionTime = Now, OriginalAmount = due, AppliedAmount = due });
        (invoice.Status, invoice.UpdatedAt) = ("paid", Now);
        var subscription = Subscriptions.FirstOrDefault(s => s.Id == invoice.SubscriptionId);
        if (subscription != null)
        {
            subscription.BalanceInCents = Math.Max(0, subscription.BalanceInCents - (long)(due * 100));
            if (subscription.State == "past_due" && subscription.BalanceInCents == 0)
            {
                subscription.State = "active";
            }
        }
        return invoice;
    });
}

/// <summary>Fills a new site's catalogue (families, products, components, price points, coupons, churn reason codes).</summary>
public interface IChargifyCatalogue
{
    void LoadInto(ChargifyStore store);
}
