using Bratalor.Insights.Cloud.Domain.Vector.Aggregate;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Vector.Infrastructure
{
    /// <summary>
    /// Loads and saves Vector aggregates.
    /// </summary>
    public interface IVectorRepository : IAggregateRepository<VectorIdentifier, VectorAggregate, VectorModel>
    {
    }
}
