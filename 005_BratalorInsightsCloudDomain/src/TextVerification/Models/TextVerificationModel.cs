/*
 * Result that carries a single verification code string.
 */
namespace Bratalor.Insights.Cloud.Domain.TextVerification.Models
{
    public class TextVerificationModel
    {
        public string Code { get; set; }
    }
}
