namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Class representing the model for an ArticleQuestionResultItem
    /// </summary>
    public class ArticleQuestionResultItemModel
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the item enum
        /// </summary>
        [Required]
        public ArticleQuestionResultItemTypeEnum Type { get; set; }

        /// <summary>
        /// Gets or sets the virtual item type
        /// </summary>
        public ArticleQuestionResultItemVirtualItemTypeModel VirtualItemType { get; set; }

        /// <summary>
        /// Gets or sets the name of the item
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is archived
        /// </summary>
        [Required]
        public bool Archived { get; set; }
    }
}
