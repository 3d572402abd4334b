/*
 * Stored account food as returned by reads and inserts; its Id equals the linked virtual item's
 * Id.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Models
{
    public class AccountFoodModel : IAggregateModel
    {
        public string AccountId { get; set; }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }
    }
}
