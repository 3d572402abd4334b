namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Minimal legacy distributor listing, holding only the id and name.
    /// </summary>
    public class LegacyDistributorSummaryModel
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }
    }
}
