using Bratalor.Central.Cloud.Domain.PhysicalProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves physical product aggregates.
    /// </summary>
    public interface IPhysicalProductRepository : IAggregateRepository<PhysicalProductIdentifier, PhysicalProductAggregate, PhysicalProductModel>
    {
    }
}
