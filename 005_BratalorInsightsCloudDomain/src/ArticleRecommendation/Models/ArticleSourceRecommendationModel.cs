using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// Article source recommendation model.
    /// </summary>
    public class ArticleSourceRecommendationModel
    {
        /// <summary>
        /// Gets or sets the article identifier for this recommendation.
        /// </summary>
        public string ArticleId { get; set; }

        /// <summary>
        /// Gets or sets the reason for this recommendation.
        /// </summary>
        [Required]
        public ArticleRecommendationReasonModel Reason { get; set; }
    }
}
