using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries
{
    /// <summary>
    /// Query that is used to get a AccountProductGroup by id
    /// </summary>
    public class AccountProductGroupGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the AccountId for the query
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        /// <summary>
        /// Gets or sets the id for the query
        /// </summary>
        [Identifier("AccountProductGroups")]
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the DistributorId for the query
        /// </summary>
        public string DistributorId { get; set; }
    }
}
