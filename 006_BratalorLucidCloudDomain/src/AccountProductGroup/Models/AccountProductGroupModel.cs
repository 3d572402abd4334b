using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models
{
    /// <summary>
    /// Model that represents a AccountProductGroup details
    /// </summary>
    public class AccountProductGroupModel : IAggregateModel
    {
        #region Public Variables
        /// <summary>
        /// Gets or sets the AccountId for the model
        /// </summary>
        [Required]
        public string AccountId { get; set; }
        /// <summary>
        /// Gets or sets the id for the model
        /// </summary>
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the eTag for the model
        /// </summary>
        [Required]
        public string ETag { get; set; }
        /// <summary>
        /// Gets or sets the AggregateInfo for the model
        /// </summary>
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        /// <summary>
        /// Gets or sets the Name for the model
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the DistributorIds for the model
        /// </summary>
        public IEnumerable<string> DistributorIds { get; set; }
        /// <summary>
        /// Gets or sets the ProductIds for the model
        /// </summary>
        public IEnumerable<AccountProductGroupProductIdModel> ProductIds { get; set; }
        #endregion
    }
}
