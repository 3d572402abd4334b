using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Models
{
    /// <summary>
    /// A representation of an AccountService for a client (read).
    /// </summary>
    public class AccountServiceModel : IAggregateModel
    {
#pragma warning disable 1591
        /// <summary>
        /// Owning account; paired with Id it forms the AccountServiceIdentifier used to read,
        /// insert and delete.
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// Also the id of the linked catalogue item, which the detail queries rely on.
        /// </summary>
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
#pragma warning restore 1591
    }
}
