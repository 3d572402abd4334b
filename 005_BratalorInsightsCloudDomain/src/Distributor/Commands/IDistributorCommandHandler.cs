/*
 * Declares the write side for distributors, with one HandleAsync overload per request type. Each
 * overload takes the request wrapped in DistributorCommand<T> and an optional cancellation token.
 * Overload resolution on the wrapped request type picks the operation, so a new operation needs a
 * new request type and a matching overload here. Most overloads return the resulting
 * DistributorModel. The region and category product changes return a bare Task, and the two
 * Jalreza requests return their own model types.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands
{
    // ReSharper disable once UnusedTypeParameter
#pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorCommandHandler
#pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        /// <summary>
        /// Import and create both return a DistributorModel. They stay separate request types, so
        /// the caller picks the path by the request it builds.
        /// </summary>
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorImportRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangePurchaseUrlOptionsRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeLegacyIdRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateCategoryRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeCategoryRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRegionRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRegionRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This overload and the next return no model, so callers get no distributor state back
        /// from a region or category product change.
        /// </summary>
        Task HandleAsync(DistributorCommand<DistributorChangeRegionProductsRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(DistributorCommand<DistributorChangeCategoryProductsRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangePublishedRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRankRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRankRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeOrderRanksRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorUploadImageRankRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorRemoveImageRankRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeDecriptionSectionsRequest> command, CancellationToken cancellationToken = default);
       /// <summary>
       /// Returns a shopping cart URL model rather than a distributor, so this overload and the
       /// next fall outside the DistributorModel pattern.
       /// </summary>
       Task<DistributorJalrezaShoppingCartUrlModel> HandleAsync(DistributorCommand<DistributorJalrezaCreateShoppingCartUrlRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// One call can yield many DistributorJalrezaCreatePakOptionModel items, returned as an
        /// IEnumerable rather than a paged result.
        /// </summary>
        Task<IEnumerable<DistributorJalrezaCreatePakOptionModel>> HandleAsync(DistributorCommand<DistributorJalrezaCreatePakOptionsRequest> command, CancellationToken cancellationToken = default);
    }
}
