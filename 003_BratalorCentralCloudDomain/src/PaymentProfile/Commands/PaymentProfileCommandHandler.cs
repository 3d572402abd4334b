/*
 * Creates and removes payment profiles by turning domain requests into Chargify payment profile
 * commands. Creation validates and normalizes the input, resolves billing country and subdivision
 * to ids, sends the create command and maps the returned Chargify profile back to the domain
 * model. Removal first loads the profile and the customer's subscriptions, and refuses if any
 * active subscription pays with that card. Otherwise it looks up a subscription tied to the
 * profile, which may be absent, and sends the remove command. Subscription data comes from the
 * subscription query handler; profile reads go through the payment profile query handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Exceptions;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.PaymentProfile;
using Bratalor.Chargify.Domain.PaymentProfile.Commands;
using Bratalor.Chargify.Domain.Subscription;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;

public class PaymentProfileCommandHandler : IPaymentProfileCommandHandler
{
    private readonly IPaymentProfileWebClient paymentProfileWebClient;
    private readonly PaymentProfileMapper paymentProfileMapper;
    private readonly StreetAddressValidator streetAddressValidator;
    private readonly AddressIdReader addressIdReader;
    private readonly IPaymentProfileQueryHandler paymentProfileQueryHandler;
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
    private readonly ISubscriptionWebClient subscriptionWebClient;
    /// <summary>
    /// Supplies the default and CyberSource gateway handles checked by
    /// NormalizeAndValidateGatewayHandle.
    /// </summary>
    private readonly ICommonConfiguration commonConfiguration;
    private readonly Bratalor.Central.Cloud.Domain.Common.Validators.GatewayHandleValidator gatewayHandleValidator;

    public PaymentProfileCommandHandler(
        IPaymentProfileWebClient paymentProfileWebClient,
        PaymentProfileMapper paymentProfileMapper,
        StreetAddressValidator streetAddressValidator,
        AddressIdReader addressIdReader,
        IPaymentProfileQueryHandler paymentProfileQueryHandler,
        ISubscriptionQueryHandler subscriptionQueryHandler,
        ISubscriptionWebClient subscriptionWebClient,
        ICommonConfiguration commonConfiguration,
        Bratalor.Central.Cloud.Domain.Common.Validators.GatewayHandleValidator gatewayHandleValidator)
    {
        this.commonConfiguration = commonConfiguration;
        this.gatewayHandleValidator = gatewayHandleValidator;
        this.paymentProfileWebClient = paymentProfileWebClient;
        this.paymentProfileMapper = paymentProfileMapper;
        this.streetAddressValidator = streetAddressValidator;
        this.addressIdReader = addressIdReader;
        this.paymentProfileQueryHandler = paymentProfileQueryHandler;
        this.subscriptionQueryHandler = subscriptionQueryHandler;
        this.subscriptionWebClient = subscriptionWebClient;
    }

    /// <summary>
    /// Returns the domain model mapped from the profile Chargify creates; validation and
    /// normalization all run before the remote call, so bad input fails without contacting
    /// Chargify.
    /// </summary>
    public async Task<Models.PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default)
    {
        // Checked first because every later step reads fields of the request.
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // CustomerId must be present because it is parsed as a long when the Chargify request is
        // built.
        RequiredStringValidator.Validate(command.Request.CustomerId, nameof(command.Request.CustomerId));

        if (command.Request.BillingAddress != null)
        {
            // Awaited before the address fields are copied, so any normalization applied to the
            // model is what gets sent.
            await streetAddressValidator.NormalizeAndValidateAsync(command.Request.BillingAddress, cancellationToken).ConfigureAwait(false);
        }

        // Written back into the request before the Chargify request is built, so the normalized
        // handle is the one copied into it.
        command.Request.GatewayHandle = this.gatewayHandleValidator.NormalizeAndValidate(command.Request.GatewayHandle);

        // Copies card and token fields as they are; a null Name leaves first and last name null,
        // and a non-numeric CustomerId makes long.Parse throw FormatException.
        var chargifyCreateRequest = new Chargify.Domain.PaymentProfile.Commands.Requests.PaymentProfileCreateRequest
        {
            CustomerId = long.Parse(command.Request.CustomerId),
            ChargifyToken = command.Request.PaymentToken,
            FullNumber = command.Request.CardNumber,
            ExpirationYear = command.Request.ExpirationYear,
            ExpirationMonth = command.Request.ExpirationMonth,
            FirstName = command.Request.Name?.FirstName,
            LastName = command.Request.Name?.LastName,
            CardType = command.Request.CardType,
            Cvv = command.Request.Cvv,
            GatewayHandle = command.Request.GatewayHandle
        };

        // Translates the billing country and subdivision into the ids Chargify expects; the result
        // is only used when a billing address is present.
        var billingAddressIds = await addressIdReader.GetAddressIdsAsync(
            command.Request.BillingAddress?.Country,
            command.Request.BillingAddress?.Subdivision)
            .ConfigureAwait(false);

        if (command.Request.BillingAddress != null)
        {
            chargifyCreateRequest.BillingAddress = command.Request.BillingAddress?.Line1;
            chargifyCreateRequest.BillingAddress2 = command.Request.BillingAddress?.Line2;
            chargifyCreateRequest.BillingCity = command.Request.BillingAddress?.City;
            // State and country receive the looked-up ids rather than the text from the request.
            chargifyCreateRequest.BillingState = billingAddressIds.SubdivisionId;
            chargifyCreateRequest.BillingCountry = billingAddressIds.CountryId;
            chargifyCreateRequest.BillingZip = command.Request.BillingAddress?.PostalCode;
        }

        // The create command carries an identifier built with no id, because the profile does not
        // exist yet.
        var chargifyPaymentProfile = await paymentProfileWebClient.HandleAsync(
            new Chargify.Domain.PaymentProfile.Commands.PaymentProfileCommand<Chargify.Domain.PaymentProfile.Commands.Requests.PaymentProfileCreateRequest>(
                new Chargify.Domain.PaymentProfile.Commands.PaymentProfileIdentifier(),
                chargifyCreateRequest),
            cancellationToken).ConfigureAwait(false);

        var paymentProfile = await paymentProfileMapper.MapAsync(chargifyPaymentProfile).ConfigureAwait(false);

        return paymentProfile;
    }

    /// <summary>
    /// Accepts only configured gateway handles: an empty or null handle becomes the default handle,
    /// the default and the two CyberSource handles (EUR and USD) pass through unchanged, and
    /// anything else, for example "abc", throws ObjectNotFoundException.
    /// </summary>
    private string NormalizeAndValidateGatewayHandle(string gatewayHandle)
    {
        if (string.IsNullOrEmpty(gatewayHandle))
        {
            return commonConfiguration.ChargifyDefaultGatewayHandle;
        }

        if (gatewayHandle == commonConfiguration.ChargifyDefaultGatewayHandle)
        {
            return gatewayHandle;
        }

        if (gatewayHandle == commonConfiguration.ChargifyCyberSourceEurGatewayHandle)
        {
            return gatewayHandle;
        }

        if (gatewayHandle == commonConfiguration.ChargifyCyberSourceUsdGatewayHandle)
        {
            return gatewayHandle;
        }

        throw new ObjectNotFoundException($"GatewayHandle {gatewayHandle} not found");
    }

    /// <summary>
    /// Deletes a profile only when no active subscription of its customer pays with it; when one
    /// does, nothing is sent to Chargify.
    /// </summary>
    public async Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default)
    {
        // The profile is loaded to learn which customer owns it and to get its id for the
        // subscription checks.
        var paymentProfile = await paymentProfileQueryHandler.HandleAsync(
            new PaymentProfileGetByIdQuery { Id = command.Identifier.Id },
            cancellationToken)
            .ConfigureAwait(false);

        // Unpaged so every subscription of the customer is checked, not just the first page.
        var subscriptionQuery = new Bratalor.Central.Cloud.Domain.Subscription.Queries.SubscriptionGetAllQuery
        {
            CustomerId = paymentProfile.CustomerId,
            Paged = false
        };

        var subscriptions = await subscriptionQueryHandler.HandleAsync(
            subscriptionQuery,
            cancellationToken)
            .ConfigureAwait(false);

        // The status must equal "active" exactly; a null Items list leaves activeSubscription
        // null, so removal goes ahead.
        var activeSubscription = subscriptions.Items?
            .FirstOrDefault(s => s.Payment?.CreditCard?.Id != null && s.Payment.CreditCard.Id == paymentProfile.Id && s.Status == "active");

        if (activeSubscription != null)
        {
            // Product name and subscription id are attached to the exception data so callers can
            // report which subscription blocks the removal.
            throw new PaymentProfileCannotDeleteInUseException("Cannot delete payment profile when it is active for any subscription")
                .AddToData("SubscriptionProductName", activeSubscription.SoftwareProduct.Name)
                .AddToData("SubscriptionId", activeSubscription.Id);
        }

        string chargifySubscriptionId;

        try
        {
            // Looks for a subscription that uses this profile, including subscriptions without a
            // product; it may still be passed to the remove request even though no active
            // subscription uses the profile.
            chargifySubscriptionId = await subscriptionQueryHandler.HandleAsync(
                new SubscriptionGetFirstIdIncludingNonProductQuery
                {
                    CustomerId = paymentProfile.CustomerId,
                    ProfileId = paymentProfile.Id
                },
                cancellationToken)
                .ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // No linked subscription is a normal case here, so the remove request is sent without
            // a subscription id.
            chargifySubscriptionId = null;
        }

        // The profile id from the command is parsed to a long for Chargify; SubscriptionId stays
        // null when no subscription was found.
        await paymentProfileWebClient.HandleAsync(
            new Chargify.Domain.PaymentProfile.Commands.PaymentProfileCommand<Chargify.Domain.PaymentProfile.Commands.Requests.PaymentProfileRemoveRequest>(
                new Chargify.Domain.PaymentProfile.Commands.PaymentProfileIdentifier(long.Parse(command.Identifier.Id)),
                new Chargify.Domain.PaymentProfile.Commands.Requests.PaymentProfileRemoveRequest
                {
                    SubscriptionId = chargifySubscriptionId == null ? null : long.Parse(chargifySubscriptionId)
                }),
            cancellationToken)
            .ConfigureAwait(false);
    }
}
