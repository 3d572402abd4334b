using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests
{
    /// <summary>
    /// The request to send a new text verification code
    /// </summary>
    public class TextVerificationSendRequest : ITextVerificationRequest
    {
        /// <summary>
        /// The text number 
        /// </summary>
        [Required]
        public string Text { get; set; }
    }
}
