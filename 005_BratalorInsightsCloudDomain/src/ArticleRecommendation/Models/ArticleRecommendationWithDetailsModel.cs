using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// Represents the article recommendation model with details.
    /// </summary>
    public class ArticleRecommendationWithDetailsModel
    {
        /// <summary>
        /// Gets or sets the <see cref="ArticleRecommendationModel"/>.
        /// </summary>
        [Required]
        public ArticleRecommendationModel ArticleRecommendation { get; set; }

        /// <summary>
        /// Gets or sets the name of the reason.
        /// </summary>
        [Required]
        public string ReasonName { get; set; }

        /// <summary>
        /// Gets or sets the name of the source.
        /// </summary>
        [Required]
        public string SourceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the reason type.
        /// </summary>
        [Required]
        public string ReasonTypeName { get; set; }
    }
}
