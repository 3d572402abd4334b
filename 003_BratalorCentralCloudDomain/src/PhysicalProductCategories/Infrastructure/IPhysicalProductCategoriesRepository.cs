using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Infrastructure
{
    /// <summary>
    /// Loads and saves physical product categories aggregates.
    /// </summary>
    public interface IPhysicalProductCategoriesRepository : IAggregateRepository<PhysicalProductCategoriesIdentifier, PhysicalProductCategoriesAggregate, PhysicalProductCategoriesModel>
    {
    }
}
