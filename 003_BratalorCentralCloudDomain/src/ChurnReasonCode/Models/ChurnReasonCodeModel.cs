namespace Bratalor.Central.Cloud.Domain.ChurnReasonCode.Models
{
    /// <summary>
    /// A reason a subscription may be cancelled with: its code and what it means.
    /// </summary>
    public class ChurnReasonCodeModel
    {
        public string Code { get; set; }

        public string Description { get; set; }
    }
}
