using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models
{
    /// <summary>
    /// Defines a special collection mapping to a virtual item.
    /// e.g. main menu
    /// </summary>
    public class VirtualItemSpecialCollectionModel
    {
        /// <summary>
        ///     Virtual Item ID
        /// </summary>
        /// <example>
        ///     vi-5eaf5b95-5f15-4d39-8865-7be00beee248
        /// </example>
        [Required]
        [RegularExpression(PatternConstants.EntityIdPattern)]
        [StringLength(255, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0)]
        public string VirtualItemId { get; set; }

        /// <summary>
        /// The name of the special collection
        /// </summary>
        [Required]
        public VirtualItemSpecialCollectionEnum SpecialCollection { get; set; }
    }
}
