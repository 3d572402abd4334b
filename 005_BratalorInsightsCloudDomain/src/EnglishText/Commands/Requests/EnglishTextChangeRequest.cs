/*
 * Holds only the replacement text, so a change carries no type.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextChangeRequest : IEnglishTextRequest
    {
        [Required]
        public string Text { get; set; }
    }
}
