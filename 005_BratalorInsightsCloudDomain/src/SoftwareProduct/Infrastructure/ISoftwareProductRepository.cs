using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves SoftwareProduct aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface ISoftwareProductRepository : IAggregateRepository<SoftwareProductIdentifier, SoftwareProductAggregate, SoftwareProductModel, ISoftwareProductRequest>
    {
    }
}
