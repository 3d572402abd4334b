using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models
{
    /// <summary>
    /// Model that represents a AccountProductGroupProductId details
    /// </summary>
    public class AccountProductGroupProductIdModel
    {
        #region Public Variables
        /// <summary>
        /// Gets or sets the DistributorId for the model
        /// </summary>
        [Required]
        public string DistributorId { get; set; }
        /// <summary>
        /// Gets or sets the Id for the model
        /// </summary>
        [Required]
        public string Id { get; set; }
        #endregion
    }
}
