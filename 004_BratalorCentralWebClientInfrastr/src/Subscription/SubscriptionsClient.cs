/*
 * Turns subscription operations into POSTs under central/Subscription. Queries send a flat
 * anonymous body built from their arguments. Commands instead call Command with an identity
 * object, usually just the id, and the request or a small anonymous body, and post what it
 * returns. Most calls are typed by the model they expect back. The last three use the untyped
 * PostAsync overload and yield a bare Task. The using aliases near the top make two request type
 * names resolve to the Central.Cloud domain, since a Chargify requests namespace with overlapping
 * names is imported as well.
 */
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using SubscriptionChangePaymentProfileRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionChangePaymentProfileRequest;
using SubscriptionReactivateRequest = Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests.SubscriptionReactivateRequest;

namespace Bratalor.Central.WebClient.Infrastructure.Subscription
{
    /// <summary>
    /// The HTTP calls of SubscriptionWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubscriptionsClient : CentralApiClient
    {
        public SubscriptionsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<SubscriptionModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Every filter goes into the body as given, nulls included. Only the two paging arguments
        /// are nested under PageParameters. For example, maxItemCount 50 with a null
        /// continuationToken sends PageParameters { MaxItemCount = 50, ContinuationToken = null }
        /// next to the top-level filters. Renaming a property of this anonymous object changes the
        /// body the host receives.
        /// </summary>
        public Task<SwaggerResponse<ICollection<SubscriptionModel>>> GetAllAsync(string customerId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string sort, string sortDirection, string softwareProductId, string status, string searchText, string libraryName, string shippingStatus, bool? isDemoOnly, bool? terminatedOnly, bool? licenseErrorOnly, bool? waitingOnCredentialsOnly, bool? waitingOnPrescriptionOnly, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<SubscriptionModel>>("central/Subscription/SubscriptionGetAllQuery", new { CustomerId = customerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Sort = sort, SortDirection = sortDirection, SoftwareProductId = softwareProductId, Status = status, SearchText = searchText, LibraryName = libraryName, ShippingStatus = shippingStatus, IsDemoOnly = isDemoOnly, TerminatedOnly = terminatedOnly, LicenseErrorOnly = licenseErrorOnly, WaitingOnCredentialsOnly = waitingOnCredentialsOnly, WaitingOnPrescriptionOnly = waitingOnPrescriptionOnly, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Only the customer id and the terminated flag are sent. There are no paging values, and
        /// the items come back as SubscriptionWithMetadataModel in an IEnumerable rather than an
        /// ICollection.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<SubscriptionWithMetadataModel>>> GetAllWithMetadataAsync(string customerId, bool? terminated, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SubscriptionWithMetadataModel>>("central/Subscription/SubscriptionGetAllWithMetadataQuery", new { CustomerId = customerId, Terminated = terminated }, cancellationToken);

        /// <summary>
        /// The body matches GetByIdAsync; the route and the richer response model differ.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionWithDetailsModel>> GetByIdWithDetailsAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionWithDetailsModel>("central/Subscription/SubscriptionGetByIdWithDetailsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// SubscriptionChangePaymentProfileRequest here is the Central.Cloud type fixed by the
        /// alias at the top, not the Chargify one that is also imported. The id goes as Command's
        /// first argument and the request as its second.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> ChangePaymentProfileAsync(string id, SubscriptionChangePaymentProfileRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionChangePaymentProfileRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The release calls send only the id with a null body. The Cloud.Domain prefix on the
        /// return type resolves through the enclosing Bratalor.Central namespace to
        /// Bratalor.Central.Cloud.Domain.
        /// </summary>
        public Task<SwaggerResponse<Cloud.Domain.CompassLicense.Models.CompassLicenseModel>> ReleaseCompassLicenseAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<Cloud.Domain.CompassLicense.Models.CompassLicenseModel>("central/Subscription/SubscriptionReleaseCompassLicenseRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The response is typed as the ProLicense model rather than the Compass one, and the body
        /// shape matches the Compass release.
        /// </summary>
        public Task<SwaggerResponse<Cloud.Domain.ProLicense.Models.ProLicenseModel>> ReleaseProLicenseAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<Cloud.Domain.ProLicense.Models.ProLicenseModel>("central/Subscription/SubscriptionReleaseProLicenseRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The shape is identical to ReleaseProLicenseAsync; only the route differs.
        /// </summary>
        public Task<SwaggerResponse<Cloud.Domain.ProLicense.Models.ProLicenseModel>> ReleaseProLicense2Async(string id, CancellationToken cancellationToken = default) =>
            PostAsync<Cloud.Domain.ProLicense.Models.ProLicenseModel>("central/Subscription/SubscriptionReleaseProLicense2Request", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The preview posts the same id and ReoccurringAddonId body as AddReoccurringAddonAsync,
        /// but to its own route. It expects a preview response type instead of the subscription.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionPreviewAddReoccurringAddonResponse>> PreviewAddReoccurringAddonAsync(string id, string reoccurringAddonId, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionPreviewAddReoccurringAddonResponse>("central/Subscription/SubscriptionPreviewAddReoccurringAddonRequest", Command(new { Id = id }, new { ReoccurringAddonId = reoccurringAddonId }), cancellationToken);

        public Task<SwaggerResponse<SubscriptionModel>> AddReoccurringAddonAsync(string id, string reoccurringAddonId, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionAddReoccurringAddonRequest", Command(new { Id = id }, new { ReoccurringAddonId = reoccurringAddonId }), cancellationToken);

        /// <summary>
        /// Add and remove build the same body, so the route alone decides which happens.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> RemoveReoccurringAddonAsync(string id, string reoccurringAddonId, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionRemoveReoccurringAddonRequest", Command(new { Id = id }, new { ReoccurringAddonId = reoccurringAddonId }), cancellationToken);

        /// <summary>
        /// The caller's request object is passed whole as the body, next to the id.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> CancelAsync(string id, SubscriptionCancelRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionCancelRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Unlike the other change commands, this one expects SubscriptionUpgradeResponseModel
        /// rather than SubscriptionModel.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionUpgradeResponseModel>> UpgradeAsync(string id, SubscriptionUpgradeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionUpgradeResponseModel>("central/Subscription/SubscriptionUpgradeRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// No request body is sent; the id alone names the subscription.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> CancelDelayedCancellationAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionCancelDelayedCancellationRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// This one takes no request object either, so Command gets null as its body.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> ReactivateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionReactivateRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// The request is passed as the body and the updated SubscriptionModel is expected back.
        /// </summary>
        public Task<SwaggerResponse<SubscriptionModel>> ChangePaymentNextBillingDateAsync(string id, SubscriptionChangePaymentNextBillingDateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<SubscriptionModel>("central/Subscription/SubscriptionChangePaymentNextBillingDateRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The untyped PostAsync overload is used here, so the caller gets only completion and no
        /// model from the host.
        /// </summary>
        public Task ChangeInsightsLibraryAsync(string id, SubscriptionChangeInsightsLibraryRequest request, CancellationToken cancellationToken = default) =>
            PostAsync("central/Subscription/SubscriptionChangeInsightsLibraryRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Like ChangeInsightsLibraryAsync, this yields a bare Task.
        /// </summary>
        public Task ChangeSplitComboAsync(string id, SubscriptionChangeSplitComboRequest request, CancellationToken cancellationToken = default) =>
            PostAsync("central/Subscription/SubscriptionChangeSplitComboRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// The request is sent as the body with no typed response.
        /// </summary>
        public Task ChangeReferralAsync(string id, SubscriptionChangeReferralRequest request, CancellationToken cancellationToken = default) =>
            PostAsync("central/Subscription/SubscriptionChangeReferralRequest", Command(new { Id = id }, request), cancellationToken);
    }
}
