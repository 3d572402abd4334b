using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models
{
    /// <summary>
    /// Oh sreferralcode model.
    /// </summary>
    public class JalrezaReferralCodeModel
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
