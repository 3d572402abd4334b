/*
 * Request to check a verification code against a text value; both are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests
{
    public class TextVerificationVerifyCodeRequest : ITextVerificationRequest
    {
        [Required]
        public string Text { get; set; }
        [Required]
        public string VerificationCode { get; set; }
    }
}
