/*
 * Carries the input model for processing a translation export. Required lets validation reject a
 * missing Input, and null! only silences nullable warnings.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;

public class TextTranslationExportOrchestrationProcessExportRequest : ITextTranslationExportOrchestrationRequest, IAggregateRequest
{
    [Required]
    public TextTranslationExportOrchestrationInputModel Input { get; set; } = null!;
}
