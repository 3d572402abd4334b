using Bratalor.Central.Cloud.Domain.CompassLicense.Commands;
using Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProLicense.Commands;
using Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.Metadata;
using Bratalor.Chargify.Domain.Metadata.Commands;
using Bratalor.Chargify.Domain.Metadata.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ChargifySubscription = Bratalor.Chargify.Domain.Subscription;
using ChargifyRequests = Bratalor.Chargify.Domain.Subscription.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Subscription.Commands;

/// <summary>
/// Changes a subscription in the billing service: its metadata (license ids, libraries, referral, license error
/// flags, legacy id, hand cradle serial number), its payment profile, cancellation and reactivation, and the release
/// of the Pro or Compass license it holds.
/// </summary>
public class SubscriptionCommandHandler : ISubscriptionCommandHandler
{
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
    private readonly ChargifySubscription.ISubscriptionWebClient subscriptionWebClient;
    private readonly IMetadataWebClient metadataWebClient;
    private readonly IPaymentProfileCommandHandler paymentProfileCommandHandler;
    private readonly IProLicenseCommandHandler proLicenseCommandHandler;
    private readonly ICompassLicenseCommandHandler compassLicenseCommandHandler;

    public SubscriptionCommandHandler(ISubscriptionQueryHandler subscriptionQueryHandler, ChargifySubscription.ISubscriptionWebClient subscriptionWebClient,
        IMetadataWebClient metadataWebClient, IPaymentProfileCommandHandler paymentProfileCommandHandler, IProLicenseCommandHandler proLicenseCommandHandler,
        ICompassLicenseCommandHandler compassLicenseCommandHandler)
    {
        this.subscriptionQueryHandler = subscriptionQueryHandler;
        this.subscriptionWebClient = subscriptionWebClient;
        this.metadataWebClient = metadataWebClient;
        this.paymentProfileCommandHandler = paymentProfileCommandHandler;
        this.proLicenseCommandHandler = proLicenseCommandHandler;
        this.compassLicenseCommandHandler = compassLicenseCommandHandler;
    }

    /// <summary>
    /// Pays with an existing payment profile of the customer, or one made from the payment token.
    /// </summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default)
    {
        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        var paymentProfileId = command.Request.PaymentProfileId;
        if (string.IsNullOrEmpty(paymentProfileId))
        {
            RequiredStringValidator.Validate(command.Request.PaymentToken, nameof(command.Request.PaymentToken));
            var paymentProfile = await paymentProfileCommandHandler.HandleAsync(new PaymentProfileCommand<PaymentProfileCreateRequest>(new PaymentProfileIdentifier(),
                new PaymentProfileCreateRequest { CustomerId = subscription.Customer?.Id, PaymentToken = command.Request.PaymentToken, GatewayHandle = command.Request.GatewayHandle }),
                cancellationToken).ConfigureAwait(false);
            paymentProfileId = paymentProfile.Id;
        }

        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionChangePaymentProfileRequest>(
            new ChargifySubscription.Commands.SubscriptionIdentifier { Id = long.Parse(subscription.Id) },
            new ChargifyRequests.SubscriptionChangePaymentProfileRequest { PaymentProfileId = long.Parse(paymentProfileId) }), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>The billing stand-in keeps no schedule that this could move: refused.</summary>
    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentNextBillingDateRequest> command, CancellationToken cancellationToken = default) =>
        throw new InvalidOperationException("Changing the next billing date is not supported by the billing service.");

    /// <summary>Upgrades go through a new registration of the upgraded product; none is made here.</summary>
    public Task<SubscriptionUpgradeResponseModel?> HandleAsync(SubscriptionCommand<SubscriptionUpgradeRequest> command, CancellationToken cancellationToken = default) =>
        throw new InvalidOperationException("Upgrading a subscription is not supported by the billing service.");

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeReferralRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken,
            ("Referral First Name", command.Request.Referral?.Name?.FirstName),
            ("Referral Last Name", command.Request.Referral?.Name?.LastName),
            ("Referral Email", command.Request.Referral?.Email),
            ("Referral Phone", command.Request.Referral?.Phone));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseIdRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("License ID", command.Request.LicenseId));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseId2Request> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("License ID 2", command.Request.LicenseId2));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboOldLicenseIdsRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Split Combo Old License IDs", command.Request.SplitComboOldLicenseIds == null ? null : string.Join(",", command.Request.SplitComboOldLicenseIds)));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Split Combo", Flag(command.Request.SplitCombo)));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeInsightsLibraryRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Insights Library", command.Request.InsightsLibrary));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLucidLibraryRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Link Product Library", command.Request.LucidLibrary));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken,
            ("License Error", Flag(command.Request.LicenseError)),
            ("Waiting on Credentials", Flag(command.Request.WaitingOnCredentials)),
            ("Waiting on Prescription", Flag(command.Request.WaitingOnPrescription)));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLegacyNSSubscriptionInternalIdRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Legacy NS Subscription Internal ID", command.Request.LegacyNSSubscriptionInternalId));

    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeHandCradleSerialNumberRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("HC Serial Number", command.Request.HandCradleSerialNumber));

    /// <summary>Releases the Pro license the subscription's License ID names (of the customer's clinic).</summary>
    public async Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId, "LicenseId");
        return await proLicenseCommandHandler.HandleAsync(new ProLicenseCommand<ProLicenseReleaseRequest>(
            new ProLicenseIdentifier(details.CustomerMetadata?.ProClinicId, details.Metadata.Software.LicenseId), new ProLicenseReleaseRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Releases the Pro license the subscription's License ID 2 names.</summary>
    public async Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicense2Request> command, CancellationToken cancellationToken = default)
    {
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId2, "LicenseId2");
        return await proLicenseCommandHandler.HandleAsync(new ProLicenseCommand<ProLicenseReleaseRequest>(
            new ProLicenseIdentifier(details.CustomerMetadata?.ProClinicId, details.Metadata.Software.LicenseId2), new ProLicenseReleaseRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Releases the Compass license the subscription's License ID names (of the customer's Compass account).</summary>
    public async Task<CompassLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseCompassLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId, "LicenseId");
        return await compassLicenseCommandHandler.HandleAsync(new CompassLicenseCommand<CompassLicenseReleaseRequest>(
            new CompassLicenseIdentifier(details.CustomerMetadata?.CompassAccountId, details.Metadata.Software.LicenseId), new CompassLicenseReleaseRequest()), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Recurring add-ons are components the billing stand-in cannot price: refused.</summary>
    public Task<SubscriptionPreviewAddReoccurringAddonResponse> HandleAsync(SubscriptionCommand<SubscriptionPreviewAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default) =>
        throw new InvalidOperationException("Recurring add-ons are not supported by the billing service.");

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default) =>
        throw new InvalidOperationException("Recurring add-ons are not supported by the billing service.");

    public Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionRemoveReoccurringAddonRequest> command, CancellationToken cancellationToken = default) =>
        throw new InvalidOperationException("Recurring add-ons are not supported by the billing service.");

    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<ChargifyRequests.SubscriptionCancelRequest> command, CancellationToken cancellationToken = default)
    {
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionCancelRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), command.Request ?? new ChargifyRequests.SubscriptionCancelRequest()), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Withdraws a cancellation at the end of the period: the subscription resumes as it was.</summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<ChargifyRequests.SubscriptionCancelDelayedCancellationRequest> command, CancellationToken cancellationToken = default)
    {
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionReactivateRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionReactivateRequest { Resume = true, PreserveBalance = true }), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default)
    {
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionReactivateRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionReactivateRequest { Resume = true }), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    private static string Flag(bool value) => value ? "Yes" : "No";

    private Task<SubscriptionModel> GetAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        RequiredStringValidator.Validate(command.Identifier?.Id, "Id");
        return subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdQuery { Id = command.Identifier.Id }, cancellationToken);
    }

    /// <summary>The billing service's identifier of a subscription that exists.</summary>
    private async Task<ChargifySubscription.Commands.SubscriptionIdentifier> ChargifyIdentifierAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        return new ChargifySubscription.Commands.SubscriptionIdentifier { Id = long.Parse(subscription.Id) };
    }

    /// <summary>Writes the named metadata of a subscription that exists (an empty value as empty).</summary>
    private async Task ChangeAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken, params (string Name, string Value)[] values)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(
            new MetadataIdentifier { ResourceType = "subscriptions", ResourceId = long.Parse(subscription.Id) },
            new MetadataBulkChangeRequest { ChangeRequests = values.Select(v => new MetadataChangeRequest { Name = v.Name, Value = v.Value ?? string.Empty }).ToList() }),
            cancellationToken).ConfigureAwait(false);
    }
}
