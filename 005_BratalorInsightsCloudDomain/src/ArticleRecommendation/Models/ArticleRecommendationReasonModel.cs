using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// Reason behind a recommendation. Type and Id are both required, so a reason is always a typed
    /// reference to something.
    /// </summary>
    public class ArticleRecommendationReasonModel
    {
        /// <summary>
        /// Gets or sets the type of the reason.
        /// </summary>
        [Required]
        public ArticleRecommendationReasonEnum Type { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the reason.
        /// </summary>
        [Required]
        public string Id { get; set; }
    }
}
