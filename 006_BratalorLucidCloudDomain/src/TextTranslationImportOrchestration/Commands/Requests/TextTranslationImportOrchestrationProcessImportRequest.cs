using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;

/// <summary>
/// Reads the uploaded translation file of the run and stores its texts.
/// </summary>
public class TextTranslationImportOrchestrationProcessImportRequest : IAggregateRequest
{
    public TextTranslationImportOrchestrationInputModel Input { get; set; }
}
