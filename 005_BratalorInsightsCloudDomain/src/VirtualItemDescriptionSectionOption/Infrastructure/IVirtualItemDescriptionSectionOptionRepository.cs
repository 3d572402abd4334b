using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Infrastructure
{
    /// <summary>
    /// Loads and saves VirtualItemDescriptionSectionOption aggregates.
    /// </summary>
    public interface IVirtualItemDescriptionSectionOptionRepository : IAggregateRepository<VirtualItemDescriptionSectionOptionIdentifier, VirtualItemDescriptionSectionOptionAggregate, VirtualItemDescriptionSectionOptionModel>
    {
    }
}
