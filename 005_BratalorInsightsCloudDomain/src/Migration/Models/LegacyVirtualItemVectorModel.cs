namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// A legacy pair of virtual item ids, Item1 and Item2.
    /// </summary>
    public class LegacyVirtualItemVectorModel
    {
        /// <summary>
        /// Gets or sets the virtual item id of the first item in the vector
        /// </summary>
        public string Item1 { get; set; }

        /// <summary>
        /// Gets or sets the virtual item id of the second item in the vector
        /// </summary>
        public string Item2 { get; set; }
    }
}
