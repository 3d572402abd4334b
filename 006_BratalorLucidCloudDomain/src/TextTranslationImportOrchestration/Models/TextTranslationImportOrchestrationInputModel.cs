/*
 * Input recorded on an import orchestration: the target language and the id of the uploaded file.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationInputModel
    {
        [Required]
        public string Language { get; set; }

        [Required]
        public string FileId { get; set; }
    }
}
