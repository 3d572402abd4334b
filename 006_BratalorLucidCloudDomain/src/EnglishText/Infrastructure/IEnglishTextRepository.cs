using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;

/// <summary>
/// Loads and saves EnglishText aggregates.
/// </summary>
public interface IEnglishTextRepository : IAggregateRepository<EnglishTextIdentifier, EnglishTextAggregate, EnglishTextModel>
{
}
