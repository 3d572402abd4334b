using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    /// <summary>
    /// Gets one remote account under a parent account. Both ids are required.
    /// </summary>
    public class AccountGetRemoteAccountQuery
    {
        /// <summary>
        /// Gets or sets the parent account id.
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the remote account id.
        /// </summary>
        [Required]
        public string RemoteAccountId { get; set; }
    }
}
