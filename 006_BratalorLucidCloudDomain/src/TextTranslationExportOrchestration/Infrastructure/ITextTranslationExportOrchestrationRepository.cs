using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates TextTranslationExportOrchestration records.
/// </summary>
public interface ITextTranslationExportOrchestrationRepository : IOrchestrationRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>
{
}
