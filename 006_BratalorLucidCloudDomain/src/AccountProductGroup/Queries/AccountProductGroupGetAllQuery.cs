using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries
{
    /// <summary>
    /// Query that is used to Get All AccountProductGroups
    /// </summary>
    [Identifier("AccountProductGroups")]
    public class AccountProductGroupGetAllQuery
    {
        #region Construction

        /// <summary>
        /// Class Constructor
        /// </summary>
        public AccountProductGroupGetAllQuery()
        {
            // Defaults to a single page; callers wanting every match must set Paged to false
            // explicitly, which switches the handler to iterating all pages.
            Paged = true;
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// Gets or sets the Account Id for the query
        /// </summary>
        [Required]
        public string AccountId { get; set; }
        /// <summary>
        /// Gets or sets the page parameters for the query
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the DistributorId for the query
        /// </summary>
        public string DistributorId { get; set; }

        /// <summary>
        /// Gets or sets the paged flag for the query
        /// </summary>
        public bool Paged { get; set; }
        /// <summary>
        /// Gets or sets the name for the query
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the IdS for the query
        /// </summary>
        public IEnumerable<string> Ids { get; set; }
        #endregion
    }
}
