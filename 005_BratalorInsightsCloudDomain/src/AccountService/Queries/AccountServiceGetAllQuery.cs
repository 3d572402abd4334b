using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Queries
{
    /// <summary>
    /// The account service get all query.
    /// </summary>
    [Identifier("AccountServices")]
    public class AccountServiceGetAllQuery
    {
        /// <summary>
        /// Queries are paged unless the caller sets Paged to false explicitly.
        /// </summary>
        public AccountServiceGetAllQuery()
        {
            // The default is true so a query built without paging settings still gets paged
            // results.
            Paged = true;
        }

        /// <summary>
        /// Gets or sets the account identifier.
        /// </summary>
        [Required]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the page parameters.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the identifiers.
        /// </summary>
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Gets or sets the value used for paging control.
        /// </summary>
        public bool Paged { get; set; }
    }
}
