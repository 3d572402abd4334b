/*
 * Carries the uploaded file that starts a translation import. File is its only field and is
 * required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationCreateInputModel
    {
        [Required]
        public FileStreamModel File { get; set; }
    }
}
