/*
 * Input for changing the content of an existing English text.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextChangeRequest : IEnglishTextRequest
    {
        [Required]
        public string Text { get; set; } = null!;
    }
}
