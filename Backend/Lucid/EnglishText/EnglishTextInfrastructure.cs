/*
 * Provides the English text repository, which takes all its storage behaviour from
 * AggregateRepository over LucidStore. Unlike the indication repositories it names no request
 * type.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.EnglishText;

public class EnglishTextRepository : AggregateRepository<EnglishTextIdentifier, EnglishTextAggregate, EnglishTextModel>, IEnglishTextRepository
{
    public EnglishTextRepository(LucidStore store)
        : base(store)
    {
    }
}
