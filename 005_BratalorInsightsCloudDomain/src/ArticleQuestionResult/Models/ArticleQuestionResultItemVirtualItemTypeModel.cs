namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Class representing the model for an ArticleQuestionResultItemVirtualItemType
    /// </summary>
    public class ArticleQuestionResultItemVirtualItemTypeModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether the virtual item is a collection
        /// </summary>
        [Required]
        public bool IsCollection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the virtual item is a collection item
        /// </summary>
        [Required]
        public bool IsCollectionItem { get; set; }
    }
}
