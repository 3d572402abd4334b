using System;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// Article recommendation source model.
    /// </summary>
    public class ArticleRecommendationSourceModel
    {
        /// <summary>
        /// Gets or sets the identifier of the source.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the date when the source was last modified.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }
    }
}
