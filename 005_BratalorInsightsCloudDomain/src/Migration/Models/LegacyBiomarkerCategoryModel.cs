namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Legacy biomarker category shape, with an id and a name only.
    /// </summary>
    public class LegacyBiomarkerCategoryModel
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
