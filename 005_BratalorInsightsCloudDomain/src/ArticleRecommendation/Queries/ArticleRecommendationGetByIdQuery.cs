using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries
{
    /// <summary>
    /// Represents the request to get a existing <see cref="Models.ArticleRecommendationModel"/> by id.
    /// </summary>
    public class ArticleRecommendationGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the account identifier.
        /// Restricts capability to a specific instance.
        /// </summary>
        /// <value>The account identifier.</value>
        [IdentifierAttribute("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the specific capability.
        /// </summary>
        [IdentifierAttribute("ArticleRecommendations")]
        public string Id { get; set; }
    }
}
