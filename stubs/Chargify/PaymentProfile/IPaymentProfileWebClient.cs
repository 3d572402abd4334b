// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.PaymentProfile.Commands;
using Bratalor.Chargify.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Chargify.Domain.PaymentProfile.Models;
using Bratalor.Chargify.Domain.PaymentProfile.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.PaymentProfile;

public interface IPaymentProfileWebClient
{
    Task<PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryPaymentProfileWebClient : IPaymentProfileWebClient
{
    private readonly ChargifyStore store;

    public InMemoryPaymentProfileWebClient(ChargifyStore store) => this.store = store;

    // Keeps the card's details; no charge or verification payment is made.
    public Task<PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var r = command.Request;
            store.Find(store.Customers, c => c.Id == r.CustomerId, "Customer " + r.CustomerId);
            // Given only a token, the stub masks the token's own last four characters, whereas
            // Chargify shows the last digits of the card behind the token.
            var digits = new string((r.FullNumber ?? r.ChargifyToken ?? "").Where(char.IsLetterOrDigit).ToArray());
            var profile = new PaymentProfileModel
            {
                Id = store.NewId(), CustomerId = r.CustomerId, FirstName = r.FirstName, LastName = r.LastName,
                MaskedCardNumber = "XXXX-XXXX-XXXX-" + (digits.Length >= 4 ? digits[^4..] : digits),
                CardType = r.CardType, ExpirationMonth = r.ExpirationMonth, ExpirationYear = r.ExpirationYear, GatewayHandle = r.GatewayHandle,
                BillingAddress = r.BillingAddress, BillingAddress2 = r.BillingAddress2, BillingCity = r.BillingCity,
                BillingState = r.BillingState, BillingZip = r.BillingZip, BillingCountry = r.BillingCountry
            };
            store.PaymentProfiles.Add(profile);
            return profile;
        }));

    // A profile in use by a subscription other than the one named cannot be removed.
    public Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var profile = store.Find(store.PaymentProfiles, p => p.Id == command.Identifier.Id, "Payment profile " + command.Identifier.Id);
            if (store.Subscriptions.Any(s => s.CreditCard?.Id is long id && id == profile.Id && s.Id != command.Request?.SubscriptionId && s.State != "canceled"))
            {
                throw new InvalidOperationException("Payment profile " + profile.Id + " is in use by a subscription.");
            }
            foreach (var s in store.Subscriptions.Where(s => s.CreditCard?.Id is long id && id == profile.Id))
            {
                s.CreditCard = null;
            }
            return store.PaymentProfiles.Remove(profile);
        }));

    public Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.PaymentProfiles, p => p.Id == query.Id, "Payment profile " + query.Id)));

    public Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.PaymentProfiles.Where(p => query.CustomerId == null || p.CustomerId == query.CustomerId), query.PageParameters)));
}
