using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets a legacy text translations for a distributor
    /// </summary>
    public class LegacyDistributorGetAllTextTranslationsQuery
    {
        /// <summary>
        /// Gets or sets the id of the distributor
        /// </summary>
        public string Id { get; set; }
    }
}
