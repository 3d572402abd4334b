using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;

/// <summary>
/// Reads TextTranslationImportOrchestration records.
/// </summary>
public interface ITextTranslationImportOrchestrationReader : IOrchestrationSequentialReader<TextTranslationImportOrchestrationModel>
{
}
