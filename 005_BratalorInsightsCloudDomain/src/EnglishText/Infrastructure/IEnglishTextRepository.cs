using Bratalor.Insights.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Infrastructure
{
    /// <summary>
    /// Loads and saves EnglishText aggregates.
    /// </summary>
    public interface IEnglishTextRepository : IAggregateRepository<EnglishTextIdentifier, EnglishTextAggregate, EnglishTextModel>
    {
    }
}
