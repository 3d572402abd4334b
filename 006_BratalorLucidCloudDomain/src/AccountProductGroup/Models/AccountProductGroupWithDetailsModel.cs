using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models
{
    /// <summary>
    /// Model that represents a AccountProductGroupWithDetails details
    /// </summary>
    public class AccountProductGroupWithDetailsModel
    {
        #region Public Variables

        /// <summary>
        /// Gets or sets the AccountProductGroup for the model
        /// </summary>
        [Required] public AccountProductGroupModel AccountProductGroup { get; set; }

        /// <summary>  
        ///     Gets or sets the Products for the model
        /// </summary>  
        public IEnumerable<DistributorProductSummaryModel> Products { get; set; }
        #endregion
    }
}
