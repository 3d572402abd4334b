using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests
{
    /// <summary>
    /// One step of the import: the stored translation file and its language.
    /// </summary>
    public class TextTranslationImportOrchestrationProcessImportRequest : ITextTranslationImportOrchestrationRequest
    {
        [Required]
        public TextTranslationImportOrchestrationInputModel Input { get; set; }
    }
}
