/*
 * Carries the replacement values for an existing translation. The defaults match the add request,
 * so leaving the flags unset still requires non-empty Text and IsMachineTranslation false.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests
{
    public class TextTranslationChangeRequest : ITextTranslationRequest
    {
        public TextTranslationChangeRequest()
        {
            Translate = true;
            NeedsReview = false;
        }

        [Required]
        public string Text { get; set; }

        [Required]
        public bool IsMachineTranslation { get; set; }

        [Required]
        public bool Translate { get; set; }

        [Required]
        public bool NeedsReview { get; set; }
    }
}
