namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// Change source recommendations result model.
    /// </summary>
    public class ArticleRecommendationChangeSourceRecommendationsResultModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleRecommendationChangeSourceRecommendationsResultModel"/> class.
        /// </summary>
        public ArticleRecommendationChangeSourceRecommendationsResultModel()
        {
            // Both counters start at zero and are meant to be incremented as recommendations are
            // added or removed.
            this.Added = 0;
            this.Removed = 0;
        }

        /// <summary>
        /// Gets or sets the number of added recommendations.
        /// </summary>
        /// <value>The added.</value>
        public int Added { get; set; }

        /// <summary>
        /// Gets or sets the number of removed recomendations.
        /// </summary>
        /// <value>The removed.</value>
        public int Removed { get; set; }
    }
}
