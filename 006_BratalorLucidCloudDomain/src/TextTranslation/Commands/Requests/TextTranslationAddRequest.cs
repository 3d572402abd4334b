/*
 * Carries the fields for creating a translation. The constructor sets Translate to true and
 * NeedsReview to false, so with these defaults the aggregate needs non-empty Text and
 * IsMachineTranslation false.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests
{
    public class TextTranslationAddRequest : ITextTranslationRequest
    {
        public TextTranslationAddRequest()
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
