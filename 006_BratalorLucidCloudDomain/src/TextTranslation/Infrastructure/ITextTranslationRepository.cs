using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure;

/// <summary>
/// Loads and saves TextTranslation aggregates.
/// </summary>
public interface ITextTranslationRepository : IAggregateRepository<TextTranslationIdentifier, TextTranslationAggregate, TextTranslationModel, ITextTranslationRequest>
{
}
