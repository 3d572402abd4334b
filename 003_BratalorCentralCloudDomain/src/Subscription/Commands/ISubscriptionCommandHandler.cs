/*
 * Declares every subscription command as a HandleAsync overload chosen by the request type wrapped
 * in SubscriptionCommand<T>. The return types sort the commands into groups. Some return the
 * updated SubscriptionModel, and license releases return the released Pro or Compass license
 * model. Upgrade and addon preview have their own response types, and the remaining change
 * commands return only a Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.Subscription.Commands
{
    public interface ISubscriptionCommandHandler
    {
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentProfileRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionChangePaymentNextBillingDateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the only nullable result in the interface, so callers must handle a null upgrade
        /// response rather than assume one always comes back.
        /// </summary>
        Task<SubscriptionUpgradeResponseModel?> HandleAsync(SubscriptionCommand<SubscriptionUpgradeRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// These change commands return only a Task, so a caller that needs the new subscription
        /// state must read it back through a query.
        /// </summary>
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeReferralRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseIdRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseId2Request> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboOldLicenseIdsRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeSplitComboRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeInsightsLibraryRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeLucidLibraryRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Release commands return the license model rather than the subscription. The Pro release
        /// has two request types, each with its own overload.
        /// </summary>
        Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicenseRequest> command, CancellationToken cancellationToken = default);
        Task<ProLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseProLicense2Request> command, CancellationToken cancellationToken = default);
        Task<CompassLicenseModel> HandleAsync(SubscriptionCommand<SubscriptionReleaseCompassLicenseRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// The preview returns its own response type, unlike the add and remove overloads that
        /// follow, which return the subscription model.
        /// </summary>
        Task<SubscriptionPreviewAddReoccurringAddonResponse> HandleAsync(SubscriptionCommand<SubscriptionPreviewAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionAddReoccurringAddonRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionRemoveReoccurringAddonRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// The cancel requests come from the Bratalor.Chargify namespace, so their names are
        /// written in full to keep them apart from this namespace's requests.
        /// </summary>
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionCancelRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Overloads are told apart by the full type argument, so these requests stay distinct from
        /// any local type of the same simple name.
        /// </summary>
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<Bratalor.Chargify.Domain.Subscription.Commands.Requests.SubscriptionCancelDelayedCancellationRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionModel> HandleAsync(SubscriptionCommand<SubscriptionReactivateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// These two more Task-only commands report nothing back; read the subscription afterwards
        /// to see the change.
        /// </summary>
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeLegacyNSSubscriptionInternalIdRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(SubscriptionCommand<SubscriptionChangeHandCradleSerialNumberRequest> command, CancellationToken cancellationToken = default);
    }
}
