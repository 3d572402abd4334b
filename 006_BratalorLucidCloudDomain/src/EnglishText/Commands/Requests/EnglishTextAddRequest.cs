/*
 * Input for adding an English text; the aggregate checks the target id against Type.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextAddRequest : IEnglishTextRequest
    {
        [Required]
        public string Text { get; set; } = null!;

        [Required]
        public EnglishTextTypeEnum Type { get; set; }
    }
}
