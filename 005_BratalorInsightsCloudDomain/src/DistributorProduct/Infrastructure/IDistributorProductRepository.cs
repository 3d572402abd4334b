/*
 * Fixes the generic aggregate repository to distributor products: keyed by
 * DistributorProductIdentifier, loading DistributorProductAggregate, returning
 * DistributorProductModel and accepting IDistributorProductRequest requests.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductRepository : IAggregateRepository<DistributorProductIdentifier, DistributorProductAggregate, DistributorProductModel, IDistributorProductRequest>
    {
    }
}
