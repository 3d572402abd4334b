namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Ties a legacy collection to one of its collection items.
    /// </summary>
    public class LegacyVirtualItemCollectionTieModel
    {
        /// <summary>
        /// Gets or sets the collection id
        /// </summary>
        public string CollectionId { get; set; }

        /// <summary>
        /// Gets or sets the collection item id
        /// </summary>
        public string CollectionItemId { get; set; }
    }
}
