using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries
{
    /// <summary>
    /// Query that is used to get a AccountProductGroup by name
    /// </summary>
    public class AccountProductGroupGetByNameQuery
    {
        /// <summary>
        /// Gets or sets the AccountId for the query
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        /// <summary>
        /// Gets or sets the name for the query
        /// </summary>
        public string Name { get; set; }
    }
}
