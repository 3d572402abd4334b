/*
 * Write side for distributor products, with one overload per request type wrapped in
 * DistributorProductCommand. Every overload, from create through image upload and removal, returns
 * the resulting DistributorProductModel. Category ids, region ids and the published flag each have
 * their own request, so they change separately from the general change request.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;

public interface IDistributorProductCommandHandler
{
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductCreateRequest> command, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRequest> command, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeCategoryIdsRequest> command, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRegionIdsRequest> command, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangePublishedRequest> command, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveImageRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Upload and remove both return the product model, so the caller sees the changed image state
    /// in the reply.
    /// </summary>
    Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductUploadImageRequest> command, CancellationToken cancellationToken = default);
}
