using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries
{
    /// <summary>
    /// Represents the query to fetch all aricles recommendations by account id.
    /// </summary>
    [IdentifierAttribute("ArticleRecommendations")]
    public class ArticleRecommendationGetAllQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleRecommendationGetAllQuery"/> class.
        /// </summary>
        public ArticleRecommendationGetAllQuery()
        {
            // Paged by default. Setting Paged to false makes the handler collect every page into
            // one result.
            this.Paged = true;
        }

        /// <summary>
        /// Gets or sets the page parameters.
        /// Parameters to indicate a partial result of the entire set.
        /// </summary>
        /// <value>The page parameters.</value>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the account identifier.
        /// Restricts capability to a specific instance.
        /// </summary>
        /// <value>The account identifier.</value>
        [Required]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the client identifier.
        /// Restricts capability to a specific package of exposure.
        /// </summary>
        /// <value>The client identifier.</value>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the article identifier.
        /// Restricts capability to a specific concept.
        /// </summary>
        /// <value>The article identifier.</value>
        public string ArticleId { get; set; }

        /// <summary>
        /// Gets or sets the source identifier.
        /// Restricts capability to a specific reference process.
        /// </summary>
        /// <value>The source identifier.</value>
        public string SourceId { get; set; }

        /// <summary>
        /// A value indicating whether the capability returned can be paged (page by page) or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if paged; otherwise, <c>false</c>.
        /// </value>
        public bool Paged { get; set; }
    }
}
