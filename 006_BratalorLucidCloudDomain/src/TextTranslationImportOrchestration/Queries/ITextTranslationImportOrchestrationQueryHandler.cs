using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Queries;

/// <summary>
/// Query entry point for TextTranslationImportOrchestration records.
/// </summary>
public interface ITextTranslationImportOrchestrationQueryHandler : IOrchestrationQueryHandler<TextTranslationImportOrchestrationModel>
{
}
