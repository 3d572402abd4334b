using Bratalor.Insights.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Infrastructure
{
    /// <summary>
    /// Loads and saves TextTranslation aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface ITextTranslationRepository : IAggregateRepository<TextTranslationIdentifier, TextTranslationAggregate, TextTranslationModel, ITextTranslationRequest>
    {
    }
}
