using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;

/// <summary>
/// Loads and saves DistributorProduct aggregates.
/// </summary>
public interface IDistributorProductRepository : IAggregateRepository<DistributorProductIdentifier, DistributorProductAggregate, DistributorProductModel, IDistributorProductRequest>
{
}
