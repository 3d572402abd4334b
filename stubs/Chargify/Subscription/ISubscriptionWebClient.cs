// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.PaymentProfile.Models;
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Chargify.Domain.Subscription.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Subscription;

public interface ISubscriptionWebClient
{
    Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default);
    Task<List<SubscriptionComponentModel>> HandleAsync(SubscriptionGetAllComponentsQuery query, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCreateRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionPreviewModel> HandleAsync(SubscriptionCommand<SubscriptionCreatePreviewRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionRenewalPreviewModel> HandleAsync(SubscriptionCommand<SubscriptionPreviewRenewalRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionHoldRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentCollectionMethodRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCreatePrepaymentRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionIssueServiceCreditRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangeNextBillingDateRequest> command, CancellationToken cancellationToken = default);
    Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAllocateComponentRequest> command, CancellationToken cancellationToken = default);
}

public class InMemorySubscriptionWebClient : ISubscriptionWebClient
{
    private readonly ChargifyStore store;

    public InMemorySubscriptionWebClient(ChargifyStore store) => this.store = store;

    public Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => Get(query.Id)));

    public Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            Func<SubscriptionModel, DateTime> date = query.DateField is SubscriptionDateFieldEnum.Updated or SubscriptionDateFieldEnum.Updated_At ? s => s.UpdatedAt : s => s.CreatedAt;
            Func<SubscriptionModel, DateTime> sortKey = query.SortField is SubscripitonSortFieldEnum.UpdatedAt or SubscripitonSortFieldEnum.Updated_At ? s => s.UpdatedAt : s => s.CreatedAt;
            var text = query.SearchText;
            var items = store.Subscriptions.Where(s => (query.CustomerId == null || s.Customer.Id == query.CustomerId)
                && (query.ProductId == null || s.Product.Id == query.ProductId)
                && (string.IsNullOrEmpty(query.State) || s.State == query.State)
                && (query.StartDateTime == null || date(s) >= query.StartDateTime) && (query.EndDateTime == null || date(s) <= query.EndDateTime)
                && (query.Metafields == null || query.Metafields.All(m => store.Metadata.Any(x => x.ResourceType == "subscriptions" && x.ResourceId == s.Id && x.Name == m.Key && x.Value == m.Value)))
                && (string.IsNullOrEmpty(text) || new[] { s.Id.ToString(), s.Customer.Email, s.Customer.FirstName, s.Customer.LastName, s.Customer.Organization, s.Customer.Reference }
                    .Any(v => v?.Contains(text, StringComparison.OrdinalIgnoreCase) == true)));
            return ChargifyStore.Page(ChargifyStore.Sort(items, sortKey, query.Sort), query.PageParameters);
        }));

    public Task<List<SubscriptionComponentModel>> HandleAsync(SubscriptionGetAllComponentsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => { Get(query.Id); return store.SubscriptionComponents.Where(c => c.SubscriptionId == query.Id).ToList(); }));

    /// <summary>
    /// Creates the subscription and its first invoice. The charge is not collected: the invoice stays open,
    /// the amount stays on the balance and an automatic subscription with something to pay is past due.
    /// </summary>
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCreateRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var r = command.Request;
            var quote = Quote(r);
            var now = ChargifyStore.Now;
            var customer = r.CustomerId is long customerId ? store.Find(store.Customers, c => c.Id == customerId, "Customer " + customerId) : NewCustomer(r.CustomerAttributes, now);
            var profile = r.PaymentProfileId is long profileId ? store.Find(store.PaymentProfiles, p => p.Id == profileId, "Payment profile " + profileId)
                : r.CreditCardAttributes == null ? null : NewProfile(customer, r.CreditCardAttributes);
            var start = r.PreviousBillingAt ?? now;
            var trial = r.NextBillingAt > now;
            var due = trial || r.CanceledAt != null ? 0 : quote.Total;
            var collection = r.PaymentCollectionMethod ?? "automatic";
            var subscription = new SubscriptionModel
            {
                Id = store.NewId(), Customer = customer, Product = quote.Product, ProductPricePointId = quote.PricePoint?.Id ?? 0,
                ProductPriceInCents = quote.ProductPrice, CurrentBillingAmountInCents = quote.Total, Currency = r.Currency ?? store.Site.Currency,
                PaymentCollectionMethod = collection, CreatedAt = now, UpdatedAt = now, ActivatedAt = now, BalanceInCents = due,
                CurrentPeriodStartedAt = start, CurrentPeriodEndsAt = r.NextBillingAt ?? NextPeriod(start, quote.PricePoint), CanceledAt = r.CanceledAt,
                State = r.CanceledAt != null ? "canceled" : trial ? "trialing" : due > 0 && collection == "automatic" ? "past_due" : "active"
            };
            SetCard(subscription, profile);
            store.Subscriptions.Add(subscription);
            store.SubscriptionComponents.AddRange((r.Components ?? new()).Select(c => new SubscriptionComponentModel
            {
                SubscriptionId = subscription.Id, ComponentId = c.ComponentId, PricePointId = c.PricePointId, AllocatedQuantity = c.AllocatedQuantity, Enabled = c.AllocatedQuantity > 0
            }));
            store.Metadata.AddRange((r.Metafields ?? new()).Select(m => new MetadataModel { ResourceType = "subscriptions", ResourceId = subscription.Id, Name = m.Key, Value = m.Value }));
            if (r.CanceledAt == null)
            {
                store.Invoices.Add(NewInvoice(subscription, quote, due, now));
            }
            return subscription;
        }));

    public Task<SubscriptionPreviewModel> HandleAsync(SubscriptionCommand<SubscriptionCreatePreviewRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var quote = Quote(command.Request.Request);
            return new SubscriptionPreviewModel { CurrentBillingManifest = new() { SubtotalInCents = quote.Subtotal, TotalDiscountInCents = quote.Discount, TotalInCents = quote.Total } };
        }));

    // Tax is not calculated by the stand-in: it is zero.
    public Task<SubscriptionRenewalPreviewModel> HandleAsync(SubscriptionCommand<SubscriptionPreviewRenewalRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var s = Get(command.Identifier.Id);
            var components = store.SubscriptionComponents.Where(c => c.SubscriptionId == s.Id && c.Enabled).Sum(c => ComponentLine(c.ComponentId, c.PricePointId, c.AllocatedQuantity, null).SubtotalAmount);
            var subtotal = s.ProductPriceInCents + (long)(components * 100);
            return new SubscriptionRenewalPreviewModel
            {
                SubtotalInCents = subtotal, TotalDiscountInCents = Math.Max(0, subtotal - s.CurrentBillingAmountInCents), TotalInCents = s.CurrentBillingAmountInCents,
                TotalAmountDueInCents = Math.Max(0, s.CurrentBillingAmountInCents + s.BalanceInCents - s.CreditBalanceInCents - s.PrepaymentBalanceInCents)
            };
        }));

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s =>
        {
            (s.CancellationMessage, s.ReasonCode, s.CancelAtEndOfPeriod) = (command.Request.CancellationMessage, command.Request.ReasonCode, command.Request.CancelAtEndOfPeriod);
            if (command.Request.CancelAtEndOfPeriod)
            {
                s.DelayedCancelAt = s.CurrentPeriodEndsAt;
            }
            else
            {
                (s.State, s.CanceledAt) = ("canceled", ChargifyStore.Now);
            }
        });

    // Reactivation charges nothing here: whatever was owed stays on the balance.
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s =>
        {
            (s.OnHoldAt, s.CanceledAt, s.DelayedCancelAt, s.CancelAtEndOfPeriod) = (null, null, null, false);
            s.State = s.BalanceInCents > 0 && s.PaymentCollectionMethod == "automatic" ? "past_due" : "active";
            if (!command.Request.PreserveBalance && !command.Request.Resume)
            {
                s.BalanceInCents = 0;
            }
        });

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionHoldRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => (s.State, s.OnHoldAt) = ("on_hold", ChargifyStore.Now));

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => SetCard(s, store.Find(store.PaymentProfiles, p => p.Id == command.Request.PaymentProfileId && p.CustomerId == s.Customer.Id, "Payment profile " + command.Request.PaymentProfileId)));

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentCollectionMethodRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => s.PaymentCollectionMethod = command.Request.PaymentCollectionMethod);

    // A prepayment is a charge to the card; the stand-in collects none, so it is refused and no balance is added.
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCreatePrepaymentRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => throw new InvalidOperationException($"Prepayment of {command.Request.Amount} on subscription {s.Id} was not collected."));

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionIssueServiceCreditRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => s.CreditBalanceInCents += (long)(command.Request.Amount * 100));

    // The current period ends, and the next charge falls, on the new date, which must lie ahead.
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangeNextBillingDateRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s => s.CurrentPeriodEndsAt = command.Request.NextBillingAt > ChargifyStore.Now ? command.Request.NextBillingAt
            : throw new ArgumentException($"The next billing date {command.Request.NextBillingAt:o} is not in the future.", nameof(command.Request.NextBillingAt)));

    // Sets the component's quantity on the subscription (zero turns it off); it is billed from the next renewal on, nothing is charged now.
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAllocateComponentRequest> command, CancellationToken cancellationToken = default) =>
        Change(command.Identifier, s =>
        {
            var component = store.Find(store.Components, c => c.Id == command.Request.ComponentId, "Component " + command.Request.ComponentId);
            var allocation = store.SubscriptionComponents.FirstOrDefault(c => c.SubscriptionId == s.Id && c.ComponentId == component.Id);
            if (allocation == null)
            {
                store.SubscriptionComponents.Add(allocation = new SubscriptionComponentModel { SubscriptionId = s.Id, ComponentId = component.Id, PricePointId = component.DefaultPricePointId });
            }
            (allocation.AllocatedQuantity, allocation.Enabled) = (command.Request.Quantity, command.Request.Quantity > 0);
        });

    private SubscriptionModel Get(long id) => store.Find(store.Subscriptions, s => s.Id == id, "Subscription " + id);

    private Task<SubscriptionModel> Change(SubscriptionIdentifier identifier, Action<SubscriptionModel> change) =>
        Task.FromResult(store.Read(() =>
        {
            var s = Get(identifier.Id);
            change(s);
            s.UpdatedAt = ChargifyStore.Now;
            return s;
        }));

    private record QuoteResult(ProductModel Product, ProductPricePointModel PricePoint, long ProductPrice, List<LineItemModel> Lines, long Subtotal, long Discount)
    {
        public long Total => Math.Max(0, Subtotal - Discount);
    }

    // Prices the product's price point and the components; coupons found by code take off their percentage or amount.
    private QuoteResult Quote(SubscriptionCreateRequest r)
    {
        var product = store.Find(store.Products, p => r.ProductId is long id ? p.Id == id : p.Handle == r.ProductHandle, "Product " + (r.ProductHandle ?? r.ProductId?.ToString()));
        var pricePoint = store.ProductPricePoints.FirstOrDefault(p => p.ProductId == product.Id && (r.ProductPricePointId == null || p.Id == r.ProductPricePointId));
        var currencyPrice = pricePoint?.CurrencyPrices?.FirstOrDefault(c => c.Currency == r.Currency && c.Role == "baseline");
        var productPrice = currencyPrice != null ? (long)(currencyPrice.Price.GetValueOrDefault() * 100) : pricePoint?.PriceInCents ?? 0;
        var lines = new List<LineItemModel> { new() { Uid = "li_" + store.NewId(), Title = product.Handle, ProductId = product.Id, PricePointId = pricePoint?.Id ?? 0, Quantity = 1, UnitPrice = productPrice / 100M, SubtotalAmount = productPrice / 100M } };
        lines.AddRange((r.Components ?? new()).Where(c => c.AllocatedQuantity > 0).Select(c => ComponentLine(c.ComponentId, c.PricePointId, c.AllocatedQuantity, r.Currency)));
        var subtotal = (long)(lines.Sum(l => l.SubtotalAmount) * 100);
        // Codes that match no live coupon are silently dropped here, whereas Chargify refuses to
        // create a subscription with a coupon code it cannot find.
        var coupons = store.Coupons.Where(c => r.CouponCodes?.Contains(c.Code, StringComparer.OrdinalIgnoreCase) == true && c.ArchivedAt == null).ToList();
        var discount = coupons.Sum(c => c.Percentage is decimal p ? (long)(subtotal * p / 100) : (long)((c.Amount ?? 0) * 100));
        return new QuoteResult(product, pricePoint, productPrice, lines, subtotal, Math.Min(discount, subtotal));
    }

    private LineItemModel ComponentLine(long componentId, long pricePointId, decimal quantity, string currency)
    {
        var component = store.Find(store.Components, c => c.Id == componentId, "Component " + componentId);
        var id = pricePointId != 0 ? pricePointId : component.DefaultPricePointId;
        var pricePoint = store.ComponentPricePoints.FirstOrDefault(p => p.Id == id);
        // Only the first listed unit price is taken and multiplied by the quantity, so tiered,
        // volume and stairstep components, which Chargify prices bracket by bracket, are priced as
        // per-unit in this stub.
        var unit = pricePoint?.CurrencyPrices?.FirstOrDefault(c => c.Currency == currency)?.Price
            ?? pricePoint?.Prices?.FirstOrDefault()?.UnitPrice ?? component.Prices?.FirstOrDefault(p => p.PricePointId == id)?.UnitPrice ?? component.UnitPrice ?? 0;
        return new LineItemModel { Uid = "li_" + store.NewId(), Title = component.Name, ComponentId = componentId, PricePointId = id, Quantity = quantity, UnitPrice = unit, SubtotalAmount = unit * quantity };
    }

    private static DateTime NextPeriod(DateTime start, ProductPricePointModel pricePoint) =>
        pricePoint?.IntervalUnit == "day" ? start.AddDays(pricePoint.Interval) : start.AddMonths(Math.Max(1, pricePoint?.Interval ?? 1));

    private CustomerModel NewCustomer(SubscriptionCustomerCreateRequest a, DateTime now)
    {
        var customer = new CustomerModel
        {
            Id = store.NewId(), CreatedAt = now, UpdatedAt = now, Reference = a?.Reference, FirstName = a?.FirstName, LastName = a?.LastName, Email = a?.Email,
            Phone = a?.Phone, Address = a?.Address, Address2 = a?.Address2, City = a?.City, State = a?.State, Zip = a?.Zip, Country = a?.Country
        };
        store.Customers.Add(customer);
        return customer;
    }

    private PaymentProfileModel NewProfile(CustomerModel customer, SubscriptionCreditCardCreateRequest card)
    {
        // Chargify masks the real card's last digits and fills in card type and expiry from the
        // tokenized card; here the masked number ends with the token's last four characters, or
        // the whole token when it is shorter, and card type and expiry stay empty.
        var token = card.ChargifyToken ?? "";
        var profile = new PaymentProfileModel
        {
            Id = store.NewId(), CustomerId = customer.Id, FirstName = customer.FirstName, LastName = customer.LastName, GatewayHandle = card.GatewayHandle,
            MaskedCardNumber = "XXXX-XXXX-XXXX-" + (token.Length >= 4 ? token[^4..] : token)
        };
        store.PaymentProfiles.Add(profile);
        return profile;
    }

    private static void SetCard(SubscriptionModel s, PaymentProfileModel p)
    {
        s.PaymentType = p == null ? null : "credit_card";
        s.CreditCard = p == null ? null : new SubscriptionCreditCardModel
        {
            Id = p.Id, PaymentType = "credit_card", FirstName = p.FirstName, LastName = p.LastName, MaskedCardNumber = p.MaskedCardNumber, CardType = p.CardType,
            ExpirationMonth = p.ExpirationMonth ?? 0, ExpirationYear = p.ExpirationYear ?? 0, GatewayHandle = p.GatewayHandle, BillingAddress = p.BillingAddress,
            BillingAddress2 = p.BillingAddress2, BillingCity = p.BillingCity, BillingState = p.BillingState, BillingZip = p.BillingZip, BillingCountry = p.BillingCountry
        };
    }

    /// <summary>
    /// Tax on the first invoice is always zero in this stub, whereas Chargify adds tax when the
    /// site has tax set up.
    /// </summary>
    private InvoiceModel NewInvoice(SubscriptionModel s, QuoteResult quote, long due, DateTime now)
    {
        var id = store.NewId();
        foreach (var line in quote.Lines)
        {
            (line.PeriodRangeStart, line.PeriodRangeEnd) = (s.CurrentPeriodStartedAt.Value, s.CurrentPeriodEndsAt.Value);
        }
        var c = s.Customer;
        return new InvoiceModel
        {
            Uid = "inv_" + id, Number = id.ToString(), SubscriptionId = s.Id, CustomerId = c.Id, CreatedAt = now, UpdatedAt = now, Currency = s.Currency,
            Customer = new CustomerSummaryModel { ChargifyId = c.Id, FirstName = c.FirstName, LastName = c.LastName, Organization = c.Organization },
            Status = "open", SubtotalAmount = due > 0 ? quote.Subtotal / 100M : 0, DiscountAmount = due > 0 ? quote.Discount / 100M : 0,
            TaxAmount = 0, TotalAmount = due / 100M, LineItems = due > 0 ? quote.Lines : new(),
            BillingAddress = s.CreditCard == null ? null : new AddressModel { Street = s.CreditCard.BillingAddress, Line2 = s.CreditCard.BillingAddress2, City = s.CreditCard.BillingCity, State = s.CreditCard.BillingState, Zip = s.CreditCard.BillingZip, Country = s.CreditCard.BillingCountry },
            ShippingAddress = new AddressModel { Street = c.Address, Line2 = c.Address2, City = c.City, State = c.State, Zip = c.Zip, Country = c.Country }
        };
    }
}
