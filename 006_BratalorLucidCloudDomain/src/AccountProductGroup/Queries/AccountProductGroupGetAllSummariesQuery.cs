using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries
{
    /// <summary>
    /// Query that is used to Get All AccountProductGroup Summaries
    /// </summary>
    [Identifier("AccountProductGroups")]
    public class AccountProductGroupGetAllSummariesQuery
    {
        /// <summary>
        /// Gets or sets the AccountProductGroupGetAllQuery for the query
        /// </summary>
        public AccountProductGroupGetAllQuery Query { get; set; }
    }
}
