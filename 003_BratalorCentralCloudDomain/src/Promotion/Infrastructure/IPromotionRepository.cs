using Bratalor.Central.Cloud.Domain.Promotion.Aggregate;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.Promotion.Infrastructure
{
    /// <summary>
    /// Loads and saves promotion aggregates.
    /// </summary>
    public interface IPromotionRepository : IAggregateRepository<PromotionIdentifier, PromotionAggregate, PromotionModel>
    {
    }
}
