/*
 * Declares the write side for distributor products, with one HandleAsync overload per request
 * wrapped in DistributorProductCommand<T>. Most overloads return the updated
 * DistributorProductModel, while the vector item and article id changes return only a Task. The
 * ZLUN overload returns a DistributorProductCreateRequest rather than a model. Its output has the
 * type the create overload expects, so it can be wrapped in a command and passed on.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductCommandHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductCreateRequest> HandleAsync(DistributorProductCommand<DistributorProductGenerateZLUNRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductCreateRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductImportRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This overload and the article id change return a bare Task, so callers receive no
        /// product model from them.
        /// </summary>
        Task HandleAsync(DistributorProductCommand<DistributorProductChangeVectorItemsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Category and region membership change one id at a time, through paired add and remove
        /// overloads. Each overload returns the product after the change.
        /// </summary>
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductAddCategoryIdRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductAddRegionIdRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveCategoryIdRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveRegionIdRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Image upload and removal both return the product model, so the caller gets the product
        /// back after an image change without a separate read.
        /// </summary>
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductUploadImageRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveImageRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangePurchaseOptionsRequest> command, CancellationToken cancellationToken = default);
        Task HandleAsync(DistributorProductCommand<DistributorProductChangeArticleIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
