/*
 * Write side for distributors, with one overload per request type wrapped in DistributorCommand.
 * Creating or changing the distributor, its published flag, its regions or its categories returns
 * the updated DistributorModel. That lets callers read the new state back without another query.
 * The two product-assignment commands for a region or a category return a bare Task instead.
 */
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands;

public interface IDistributorCommandHandler
{
    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorChangeRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorChangePublishedRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorChangeRegionRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorCreateCategoryRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorChangeCategoryRequest> command,
        CancellationToken cancellationToken = default);

    Task<DistributorModel> HandleAsync(
        DistributorCommand<DistributorCreateRegionRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the overloads above, this one and the next return no model, so a caller that needs
    /// the result must query afterwards.
    /// </summary>
    Task HandleAsync(
        DistributorCommand<DistributorChangeRegionProductsRequest> command,
        CancellationToken cancellationToken = default);

    Task HandleAsync(
        DistributorCommand<DistributorChangeCategoryProductsRequest> command,
        CancellationToken cancellationToken = default);

}
