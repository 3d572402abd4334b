/*
 * Handles commands on one subscription by calling the billing service's subscription and metadata
 * clients and the payment profile, Pro license and Compass license handlers. Handlers usually load
 * the subscription by the command's id first, so an unknown or missing id fails before anything
 * changes; that load also gives the numeric billing id. Most handlers then read the subscription
 * again and return it, so callers see the result of the change. Metadata changes are sent as
 * name/value pairs in one bulk request through ChangeAsync. Add-ons are turned on or off by
 * setting a component quantity to 1 or 0, after prerequisites are checked.
 */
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
using Bratalor.Central.Cloud.Domain.SoftwareProduct;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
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
/// of the Pro or Compass license it holds, its next billing date, recurring add-ons (components) and upgrades to
/// another software product.
/// </summary>
public class SubscriptionCommandHandler : ISubscriptionCommandHandler
{
    /// <summary>
    /// Every handler uses this to load the subscription, either the plain model by id or the
    /// detailed view with metadata, add-ons and product.
    /// </summary>
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
    /// <summary>
    /// The billing service client; it carries every subscription change here: payment profile,
    /// billing date, components, create, cancel and reactivate.
    /// </summary>
    private readonly ChargifySubscription.ISubscriptionWebClient subscriptionWebClient;
    /// <summary>
    /// Used only by ChangeAsync to write subscription metafields.
    /// </summary>
    private readonly IMetadataWebClient metadataWebClient;
    /// <summary>
    /// Used only when a payment change comes with a token instead of an existing profile id.
    /// </summary>
    private readonly IPaymentProfileCommandHandler paymentProfileCommandHandler;
    /// <summary>
    /// Used only by the two Pro license release handlers.
    /// </summary>
    private readonly IProLicenseCommandHandler proLicenseCommandHandler;
    /// <summary>
    /// Used only by the Compass license release handler.
    /// </summary>
    private readonly ICompassLicenseCommandHandler compassLicenseCommandHandler;
    /// <summary>
    /// Used only by the upgrade, to load the target product in the source's currency.
    /// </summary>
    private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;

    public SubscriptionCommandHandler(ISubscriptionQueryHandler subscriptionQueryHandler, ChargifySubscription.ISubscriptionWebClient subscriptionWebClient,
        IMetadataWebClient metadataWebClient, IPaymentProfileCommandHandler paymentProfileCommandHandler, IProLicenseCommandHandler proLicenseCommandHandler,
        ICompassLicenseCommandHandler compassLicenseCommandHandler, ISoftwareProductQueryHandler softwareProductQueryHandler)
    {
        this.softwareProductQueryHandler = softwareProductQueryHandler;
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
        // Loaded first because a new profile needs the subscription's customer id, and the billing
        // call needs its numeric id.
        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        var paymentProfileId = command.Request.PaymentProfileId;
        // An existing profile id wins; only when it is null or empty is a new profile made, and
        // then the token must be present.
        if (string.IsNullOrEmpty(paymentProfileId))
        {
            RequiredStringValidator.Validate(command.Request.PaymentToken, nameof(command.Request.PaymentToken));
            // The new profile belongs to the subscription's customer; when the subscription has no
            // customer, CustomerId is sent as null.
            var paymentProfile = await paymentProfileCommandHandler.HandleAsync(new PaymentProfileCommand<PaymentProfileCreateRequest>(new PaymentProfileIdentifier(),
                new PaymentProfileCreateRequest { CustomerId = subscription.Customer?.Id, PaymentToken = command.Request.PaymentToken, GatewayHandle = command.Request.GatewayHandle }),
                cancellationToken).ConfigureAwait(false);
            paymentProfileId = paymentProfile.Id;
        }

        // Both ids are parsed with long.Parse, so a non-numeric subscription or profile id throws
        // FormatException before the billing call.
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionChangePaymentProfileRequest>(
            new ChargifySubscription.Commands.SubscriptionIdentifier { Id = long.Parse(subscription.Id) },
            new ChargifyRequests.SubscriptionChangePaymentProfileRequest { PaymentProfileId = long.Parse(paymentProfileId) }), cancellationToken).ConfigureAwait(false);
        // Read again after the change, so the returned model shows the new payment profile.
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Moves the next charge (the end of the current period) to the given date.</summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentNextBillingDateRequest> command, CancellationToken cancellationToken = default)
    {
        // ChargifyIdentifierAsync reads the subscription once to get its billing id; the date is
        // passed through as given.
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionChangeNextBillingDateRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionChangeNextBillingDateRequest { NextBillingAt = command.Request.NextBillingDate }), cancellationToken).ConfigureAwait(false);
        // A second read returns the subscription with the moved billing date.
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Moves the customer to another software product: a new subscription of that product (same customer, card, currency
    /// and payment frequency, no setup fee) that bills on the old renewal date or charges its first month now, as the
    /// method says; the old subscription is canceled at once.
    /// </summary>
    public async Task<SubscriptionUpgradeResponseModel?> HandleAsync(SubscriptionCommand<SubscriptionUpgradeRequest> command, CancellationToken cancellationToken = default)
    {
        // Checked before any read, so a request without a target product fails without touching
        // the billing service.
        RequiredStringValidator.Validate(command.Request?.SoftwareProductId, "SoftwareProductId");
        // The detailed view gives status, product and payment settings of the source subscription.
        var source = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier?.Id }, cancellationToken).ConfigureAwait(false);
        // Only the literal status "canceled" is refused here; any other status may be upgraded.
        if (source.Subscription.Status == "canceled")
        {
            throw new InvalidOperationException($"Subscription {source.Subscription.Id} is canceled.");
        }

        // Moving to the product the subscription already has is refused.
        if (source.Subscription.SoftwareProduct?.Id == command.Request.SoftwareProductId)
        {
            throw new InvalidOperationException($"Subscription {source.Subscription.Id} is already of {command.Request.SoftwareProductId}.");
        }

        // The target product is loaded in the source's currency, the same currency the new
        // subscription is created in.
        var target = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetByIdQuery { Id = command.Request.SoftwareProductId, Currency = source.Subscription.Payment?.Currency }, cancellationToken).ConfigureAwait(false);
        // The raw billing record gives the customer id, card id, currency, collection method and
        // period end that the new subscription copies.
        var chargifySource = await subscriptionWebClient.HandleAsync(new ChargifySubscription.Queries.SubscriptionGetByIdQuery { Id = long.Parse(source.Subscription.Id) }, cancellationToken).ConfigureAwait(false);
        // Yearly only when the source pays yearly and the target has a year price point; a yearly
        // source moving to a product without one gets the month price point.
        var yearly = source.Subscription.Payment?.Frequency == SubscriptionPaymentFrequencyEnum.Year && target.Subscription.YearChargifyPricePointId != null;
        var metafields = new Dictionary<string, string>();
        // A library name is written only when the target product has a known library metafield; a
        // target such as "balance" writes it to "Balance Library", while an unknown product sends
        // no metafields.
        if (!string.IsNullOrEmpty(command.Request.LibraryName) && LibraryMetafield(target.Id) is { } libraryMetafield)
        {
            metafields.Add(libraryMetafield, command.Request.LibraryName);
        }

        // NextBillingAt is set to the old period end only for
        // TerminateAndKeepRenewalDateAndRemoveSetupFee; every other method sends null and leaves
        // the first billing date to the billing service.
        var created = await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionCreateRequest>(new ChargifySubscription.Commands.SubscriptionIdentifier(),
            new ChargifyRequests.SubscriptionCreateRequest
            {
                CustomerId = chargifySource.Customer.Id,
                ProductId = target.Subscription.ChargifyProductId,
                ProductPricePointId = yearly ? target.Subscription.YearChargifyPricePointId : target.Subscription.MonthChargifyPricePointId,
                PaymentProfileId = chargifySource.CreditCard?.Id,
                Currency = chargifySource.Currency,
                PaymentCollectionMethod = chargifySource.PaymentCollectionMethod,
                Metafields = metafields,
                NextBillingAt = command.Request.Method == SubscriptionUpgradeMethodEnum.TerminateAndKeepRenewalDateAndRemoveSetupFee ? chargifySource.CurrentPeriodEndsAt : null,
            }), cancellationToken).ConfigureAwait(false);
        // The old subscription is canceled only after the new one was created, so a failed create
        // leaves the source untouched; the message records the target product and new subscription
        // id.
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionCancelRequest>(
            new ChargifySubscription.Commands.SubscriptionIdentifier { Id = chargifySource.Id },
            new ChargifyRequests.SubscriptionCancelRequest { CancellationMessage = $"Upgraded to {target.Id} (subscription {created.Id})." }), cancellationToken).ConfigureAwait(false);
        // Returns both sides: the source read again after its cancellation, and the new
        // subscription loaded by its billing id.
        return new SubscriptionUpgradeResponseModel
        {
            SourceSubscription = await GetAsync(command, cancellationToken).ConfigureAwait(false),
            Subscription = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdQuery { Id = created.Id.ToString() }, cancellationToken).ConfigureAwait(false),
        };
    }

    /// <summary>
    /// All four referral fields go in one request; a null referral writes empty strings to all
    /// four, because ChangeAsync turns null into empty.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeReferralRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken,
            ("Referral First Name", command.Request.Referral?.Name?.FirstName),
            ("Referral Last Name", command.Request.Referral?.Name?.LastName),
            ("Referral Email", command.Request.Referral?.Email),
            ("Referral Phone", command.Request.Referral?.Phone));

    /// <summary>
    /// Writes the given license id as is; null clears the metafield.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseIdRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("License ID", command.Request.LicenseId));

    /// <summary>
    /// Same as License ID, for the second license id.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseId2Request> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("License ID 2", command.Request.LicenseId2));

    /// <summary>
    /// The ids are joined with commas and no spaces, so two ids become one value such as "a,b"; a
    /// null list clears the metafield.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboOldLicenseIdsRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Split Combo Old License IDs", command.Request.SplitComboOldLicenseIds == null ? null : string.Join(",", command.Request.SplitComboOldLicenseIds)));

    /// <summary>
    /// Booleans are stored as the text "Yes" or "No" through Flag.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Split Combo", Flag(command.Request.SplitCombo)));

    /// <summary>
    /// Written to "Insights Library", the same metafield LibraryMetafield gives for the "insights"
    /// product.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeInsightsLibraryRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Insights Library", command.Request.InsightsLibrary));

    /// <summary>
    /// Written to "Link Product Library", the metafield LibraryMetafield uses for both link
    /// products.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLucidLibraryRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Link Product Library", command.Request.LucidLibrary));

    /// <summary>
    /// The three license error flags are written together in one bulk request.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken,
            ("License Error", Flag(command.Request.LicenseError)),
            ("Waiting on Credentials", Flag(command.Request.WaitingOnCredentials)),
            ("Waiting on Prescription", Flag(command.Request.WaitingOnPrescription)));

    /// <summary>
    /// Writes the legacy subscription internal id as is.
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeLegacyNSSubscriptionInternalIdRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("Legacy NS Subscription Internal ID", command.Request.LegacyNSSubscriptionInternalId));

    /// <summary>
    /// Stored under the metafield name "HC Serial Number".
    /// </summary>
    public Task HandleAsync(SubscriptionCommand<SubscriptionChangeHandCradleSerialNumberRequest> command, CancellationToken cancellationToken = default) =>
        ChangeAsync(command, cancellationToken, ("HC Serial Number", command.Request.HandCradleSerialNumber));

    /// <summary>Releases the Pro license the subscription's License ID names (of the customer's clinic).</summary>
    public async Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        // The detailed view holds both the license id in the subscription metadata and the clinic
        // id in the customer metadata.
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        // Without a License ID in the metadata there is nothing to release, so this must pass
        // before the release call.
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId, "LicenseId");
        // The license is addressed by clinic and license id; the clinic id is null when the
        // customer has no metadata. The user id is passed on.
        return await proLicenseCommandHandler.HandleAsync(new ProLicenseCommand<ProLicenseReleaseRequest>(
            new ProLicenseIdentifier(details.CustomerMetadata?.ProClinicId, details.Metadata.Software.LicenseId), new ProLicenseReleaseRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Releases the Pro license the subscription's License ID 2 names.</summary>
    public async Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicense2Request> command, CancellationToken cancellationToken = default)
    {
        // Same path as the first Pro release, but it reads License ID 2.
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        // License ID 2 must be present in the subscription metadata.
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId2, "LicenseId2");
        // Uses the same clinic id as the first license.
        return await proLicenseCommandHandler.HandleAsync(new ProLicenseCommand<ProLicenseReleaseRequest>(
            new ProLicenseIdentifier(details.CustomerMetadata?.ProClinicId, details.Metadata.Software.LicenseId2), new ProLicenseReleaseRequest(), command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Releases the Compass license the subscription's License ID names (of the customer's Compass account).</summary>
    public async Task<CompassLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseCompassLicenseRequest> command, CancellationToken cancellationToken = default)
    {
        // The detailed view gives the license id and the customer's Compass account id.
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        // The Compass license id comes from License ID, the same field the first Pro release
        // reads.
        RequiredStringValidator.Validate(details.Metadata?.Software?.LicenseId, "LicenseId");
        // Addressed by Compass account and license id; unlike the Pro release, this command
        // carries no user id.
        return await compassLicenseCommandHandler.HandleAsync(new CompassLicenseCommand<CompassLicenseReleaseRequest>(
            new CompassLicenseIdentifier(details.CustomerMetadata?.CompassAccountId, details.Metadata.Software.LicenseId), new CompassLicenseReleaseRequest()), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Checks that the recurring add-on can be added (what adding it would check); nothing is changed.</summary>
    public async Task<SubscriptionPreviewAddReoccurringAddonResponse> HandleAsync(SubscriptionCommand<SubscriptionPreviewAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
    {
        // Runs every check that adding would run and discards the add-on it returns; any failed
        // check throws, so an empty response means the add-on could be added.
        await AddonToAddAsync(command, command.Request?.ReoccurringAddonId, cancellationToken).ConfigureAwait(false);
        // The response has no content; its return alone means the checks passed.
        return new SubscriptionPreviewAddReoccurringAddonResponse();
    }

    /// <summary>Turns the add-on's component on for the subscription; it is billed from the next renewal.</summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
    {
        // Runs the same checks as the preview, so a preview that passes predicts this step.
        var addon = await AddonToAddAsync(command, command.Request?.ReoccurringAddonId, cancellationToken).ConfigureAwait(false);
        // A quantity of 1 turns the add-on's component on.
        await AllocateAsync(command, addon.ChargifyComponentId, 1, cancellationToken).ConfigureAwait(false);
        // Read again so the returned model lists the new add-on.
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Turns off a recurring add-on the subscription has, unless another add-on it has needs it.</summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionRemoveReoccurringAddonRequest> command, CancellationToken cancellationToken = default)
    {
        // Checked before the subscription is loaded.
        RequiredStringValidator.Validate(command.Request?.ReoccurringAddonId, "ReoccurringAddonId");
        // The detailed view gives the current add-ons and the product with its add-on list and
        // prerequisites.
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier?.Id }, cancellationToken).ConfigureAwait(false);
        // A subscription with no add-on list counts as having none, so any removal from it is
        // refused.
        var current = details.ReoccurringAddons?.Select(a => a.Id).ToList() ?? new List<string>();
        if (!current.Contains(command.Request.ReoccurringAddonId))
        {
            throw new InvalidOperationException($"Subscription {command.Identifier.Id} has no add-on {command.Request.ReoccurringAddonId}.");
        }

        // Prerequisites are checked against the add-ons that would remain, so removing one that
        // another remaining add-on needs is refused.
        SoftwareProductPrerequisiteValidator.Validate(details.SoftwareProduct, current.Where(id => id != command.Request.ReoccurringAddonId).ToList());
        // First throws InvalidOperationException when the product does not list the add-on.
        var addon = details.SoftwareProduct.Addons.First(a => a.Id == command.Request.ReoccurringAddonId);
        // A quantity of 0 turns the component off.
        await AllocateAsync(command, addon.ChargifyComponentId, 0, cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// A null request is replaced by an empty cancel request, so the cancellation is sent without a
    /// message.
    /// </summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<ChargifyRequests.SubscriptionCancelRequest> command, CancellationToken cancellationToken = default)
    {
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionCancelRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), command.Request ?? new ChargifyRequests.SubscriptionCancelRequest()), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Withdraws a cancellation at the end of the period: the subscription resumes as it was.</summary>
    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<ChargifyRequests.SubscriptionCancelDelayedCancellationRequest> command, CancellationToken cancellationToken = default)
    {
        // Sent as a reactivation with Resume and PreserveBalance, so the subscription keeps its
        // balance.
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionReactivateRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionReactivateRequest { Resume = true, PreserveBalance = true }), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default)
    {
        // Unlike withdrawing a delayed cancellation, only Resume is set here; PreserveBalance is
        // not sent.
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionReactivateRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionReactivateRequest { Resume = true }), cancellationToken).ConfigureAwait(false);
        return await GetAsync(command, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Turns a boolean into the "Yes" or "No" text that the flag metafields hold.
    /// </summary>
    private static string Flag(bool value) => value ? "Yes" : "No";

    /// <summary>The subscription metafield that holds a product's library (as registration writes it).</summary>
    private static string LibraryMetafield(string softwareProductId) => softwareProductId switch
    {
        "compass2" => "Compass 2 Library",
        "compass5" => "Compass 5 Library",
        "balance" => "Balance Library",
        "insights" => "Insights Library",
        "link_business" or "link_personal" => "Link Product Library",
        _ => null,
    };

    /// <summary>A recurring add-on of the subscription's product that it does not have yet, whose prerequisites it has.</summary>
    private async Task<SoftwareProduct.Models.SoftwareProductAddonModel> AddonToAddAsync<T>(SubscriptionCommand<T> command, string addonId, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        // Checked before the subscription is loaded.
        RequiredStringValidator.Validate(addonId, "ReoccurringAddonId");
        // Loaded fresh, so the checks below see the add-ons the subscription has now.
        var details = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier?.Id }, cancellationToken).ConfigureAwait(false);
        // A null add-on list counts as empty.
        var current = details.ReoccurringAddons?.Select(a => a.Id).ToList() ?? new List<string>();
        // An add-on the subscription already has is refused before prerequisites are checked.
        if (current.Contains(addonId))
        {
            throw new InvalidOperationException($"Subscription {command.Identifier.Id} already has add-on {addonId}.");
        }

        // Prerequisites are checked against the current add-ons plus the new one.
        SoftwareProductPrerequisiteValidator.Validate(details.SoftwareProduct, current.Append(addonId).ToList());
        // First throws InvalidOperationException when the product does not list the add-on.
        var addon = details.SoftwareProduct.Addons.First(a => a.Id == addonId);
        // The recurring check comes last, so a missing prerequisite is reported before a
        // non-recurring add-on.
        return addon.IsReoccurring ? addon : throw new InvalidOperationException($"Add-on {addonId} is not recurring.");
    }

    /// <summary>
    /// Sets the quantity of one component; ChargifyIdentifierAsync reads the subscription again to
    /// get its billing id.
    /// </summary>
    private async Task AllocateAsync<T>(SubscriptionCommand<T> command, long componentId, decimal quantity, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest =>
        await subscriptionWebClient.HandleAsync(new ChargifySubscription.Commands.SubscriptionCommand<ChargifyRequests.SubscriptionAllocateComponentRequest>(
            await ChargifyIdentifierAsync(command, cancellationToken).ConfigureAwait(false), new ChargifyRequests.SubscriptionAllocateComponentRequest { ComponentId = componentId, Quantity = quantity }), cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// Loads the plain subscription model by the command's id; callers use it both to check that
    /// the subscription exists and to return it after a change.
    /// </summary>
    private Task<SubscriptionModel> GetAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        // The id must be present before the query runs.
        RequiredStringValidator.Validate(command.Identifier?.Id, "Id");
        // The query task is returned directly, so this method needs no async state machine.
        return subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdQuery { Id = command.Identifier.Id }, cancellationToken);
    }

    /// <summary>The billing service's identifier of a subscription that exists.</summary>
    private async Task<ChargifySubscription.Commands.SubscriptionIdentifier> ChargifyIdentifierAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        // Read first so a missing subscription fails before any billing call.
        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        // long.Parse throws FormatException when the stored id is not numeric.
        return new ChargifySubscription.Commands.SubscriptionIdentifier { Id = long.Parse(subscription.Id) };
    }

    /// <summary>Writes the named metadata of a subscription that exists (an empty value as empty).</summary>
    private async Task ChangeAsync<T>(SubscriptionCommand<T> command, CancellationToken cancellationToken, params (string Name, string Value)[] values)
        where T : ZettaVision.CloudCore.Domain.Requests.IAggregateRequest
    {
        // A missing request is refused before any read or write.
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // Gives the numeric billing id and fails for an unknown subscription before anything is
        // written.
        var subscription = await GetAsync(command, cancellationToken).ConfigureAwait(false);
        // Every pair goes in one bulk request on the "subscriptions" resource; a null value is
        // sent as an empty string, which clears that metafield.
        await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(
            new MetadataIdentifier { ResourceType = "subscriptions", ResourceId = long.Parse(subscription.Id) },
            new MetadataBulkChangeRequest { ChangeRequests = values.Select(v => new MetadataChangeRequest { Name = v.Name, Value = v.Value ?? string.Empty }).ToList() }),
            cancellationToken).ConfigureAwait(false);
    }
}
