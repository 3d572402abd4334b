/*
 * Persists text translation aggregates through the generic AggregateRepository over LucidStore,
 * typed with ITextTranslationRequest. The class only fixes the generic types and passes the store
 * to the base.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.TextTranslation;

public class TextTranslationRepository : AggregateRepository<TextTranslationIdentifier, TextTranslationAggregate, TextTranslationModel, ITextTranslationRequest>, ITextTranslationRepository
{
    public TextTranslationRepository(LucidStore store)
        : base(store)
    {
    }
}
