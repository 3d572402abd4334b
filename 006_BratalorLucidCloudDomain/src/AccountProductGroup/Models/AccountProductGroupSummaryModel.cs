using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models
{
    /// <summary>
    /// Summary model that represents a AccountProductGroup
    /// </summary>
    public class AccountProductGroupSummaryModel
    {
        #region Public Variables

        /// <summary>
        /// Gets or sets the Id for the model
        /// </summary>
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the Name for the model
        /// </summary>
        [Required]
        public string Name { get; set; }
        #endregion
    }
}
