using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;

/// <summary>
/// Reads TextTranslationExportOrchestration records.
/// </summary>
public interface ITextTranslationExportOrchestrationReader : IOrchestrationSequentialReader<TextTranslationExportOrchestrationModel>
{
}
