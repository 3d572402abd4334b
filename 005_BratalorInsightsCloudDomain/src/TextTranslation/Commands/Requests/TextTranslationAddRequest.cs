/*
 * Carries the text and machine-translation flag used to create a translation; both properties are
 * marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests
{
    public class TextTranslationAddRequest : ITextTranslationRequest
    {
        [Required]
        public string Text { get; set; }

        [Required]
        public bool IsMachineTranslation { get; set; }
    }
}
