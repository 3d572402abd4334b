namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models
{
    /// <summary>
    /// This class contains a summary of information for one Virtual Item
    /// </summary>
    public class VirtualItemSummaryModel
    {
        /// <summary>
        /// Virtual Item ID
        /// </summary>
        /// <example>
        /// vi-5eaf5b95-5f15-4d39-8865-7be00beee248
        /// </example>
        public string Id { get; set; }

        /// <summary>
        /// Name of Virtual Item
        /// </summary>
        /// <example>
        /// Vitamin A
        /// </example>
        public string Name { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is a collection itself
        /// </summary>
        public bool IsCollection { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is part of a collection
        /// </summary>
        public bool IsCollectionItem { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is vectored
        /// </summary>
        public bool IsVectored { get; set; }

        /// <summary>
        /// Flag to indicate whether virtual item is archived
        /// </summary>
        public bool IsArchived { get; set; }
    }
}
