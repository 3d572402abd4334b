using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure
{
    /// <summary>
    /// Loads and saves DistributorProductDescriptionSectionOption aggregates.
    /// </summary>
    public interface IDistributorProductDescriptionSectionOptionRepository : IAggregateRepository<DistributorProductDescriptionSectionOptionIdentifier, DistributorProductDescriptionSectionOptionAggregate, DistributorProductDescriptionSectionOptionModel>
    {
    }
}
