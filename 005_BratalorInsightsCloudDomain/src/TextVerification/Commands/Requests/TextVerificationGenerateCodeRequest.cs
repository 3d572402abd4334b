/*
 * Request to generate a verification code for a required text value.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests
{
    public class TextVerificationGenerateCodeRequest : ITextVerificationRequest
    {
        [Required]
        public string Text { get; set; }
    }
}
