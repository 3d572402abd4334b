/*
 * Exposes subscriptions. Queries fetch one by id, with or without details, a page of them, or an
 * unpaged list with metadata. Commands change the payment profile or next billing date, release
 * licenses, preview, add or remove recurring add-ons, cancel, undo a delayed cancellation,
 * reactivate, upgrade, and change several settings. Return types vary by command. The two using
 * aliases bind SubscriptionChangePaymentProfileRequest and SubscriptionReactivateRequest to the
 * Central types, even though the Chargify request namespace is imported as well.
 */
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using ZettaVision.CloudCore.Domain;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using SubscriptionChangePaymentProfileRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionChangePaymentProfileRequest;
using SubscriptionReactivateRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionReactivateRequest;

namespace Bratalor.Central.WebClient.Domain.Subscription
{
    /// <summary>
    /// What SubscriptionWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionWebClient
    {
        Task<SubscriptionModel> HandleAsync(SubscriptionGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// GetAll returns a PagedResult, while the metadata query below returns a whole IEnumerable
        /// with no paging.
        /// </summary>
        Task<PagedResult<SubscriptionModel>> HandleAsync(SubscriptionGetAllQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SubscriptionWithMetadataModel>> HandleAsync(SubscriptionGetAllWithMetadataQuery query, CancellationToken cancellationToken = default);

        Task<SubscriptionWithDetailsModel> HandleAsync(SubscriptionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The release commands answer with a license model from the CompassLicense or ProLicense
        /// domain, not a SubscriptionModel. Those type names are written relative to the enclosing
        /// Bratalor.Central namespace.
        /// </summary>
        Task<Cloud.Domain.CompassLicense.Models.CompassLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseCompassLicenseRequest> command, CancellationToken cancellationToken = default);

        Task<Cloud.Domain.ProLicense.Models.ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicenseRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// ProLicense has two release requests, the second named with a 2, and both return
        /// ProLicenseModel.
        /// </summary>
        Task<Cloud.Domain.ProLicense.Models.ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicense2Request> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The preview returns SubscriptionPreviewAddReoccurringAddonResponse, while the matching
        /// add command returns a SubscriptionModel.
        /// </summary>
        Task<SubscriptionPreviewAddReoccurringAddonResponse> HandleAsync(SubscriptionCommand<SubscriptionPreviewAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionRemoveReoccurringAddonRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Upgrade returns its own SubscriptionUpgradeResponseModel.
        /// </summary>
        Task<SubscriptionUpgradeResponseModel> HandleAsync(SubscriptionCommand<SubscriptionUpgradeRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionCancelDelayedCancellationRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default);

        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentNextBillingDateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// This command and the next two return a plain Task, so callers learn only whether the
        /// call completed or failed and get no model back.
        /// </summary>
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeInsightsLibraryRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(SubscriptionCommand<SubscriptionChangeReferralRequest> command, CancellationToken cancellationToken = default);
    }
}
