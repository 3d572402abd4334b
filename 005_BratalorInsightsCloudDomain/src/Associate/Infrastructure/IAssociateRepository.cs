using Bratalor.Insights.Cloud.Domain.Associate.Aggregate;
using Bratalor.Insights.Cloud.Domain.Associate.Commands;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Associate.Infrastructure
{
    /// <summary>
    /// Loads and saves Associate aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IAssociateRepository : IAggregateRepository<AssociateIdentifier, AssociateAggregate, AssociateModel, IAssociateRequest>
    {
    }
}
