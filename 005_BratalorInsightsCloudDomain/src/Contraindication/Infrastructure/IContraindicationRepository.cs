using Bratalor.Insights.Cloud.Domain.Contraindication.Aggregate;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure
{
    /// <summary>
    /// Loads and saves Contraindication aggregates.
    /// </summary>
    public interface IContraindicationRepository : IAggregateRepository<ContraindicationIdentifier, ContraindicationAggregate, ContraindicationModel>
    {
    }
}
