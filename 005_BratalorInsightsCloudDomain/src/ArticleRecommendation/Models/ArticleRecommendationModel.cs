using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    /// <summary>
    /// A recommendation of an article within an account, optionally narrowed by client. It records
    /// why it was made, through Reason, and where it came from, through Source. Id and ETag
    /// identify the aggregate and guard concurrent writes.
    /// </summary>
    public class ArticleRecommendationModel : IAggregateModel
    {
        /// <summary>
        /// Gets or sets the account identifier.
        /// Restricts availability to a specific instance.
        /// </summary>
        /// <value>The account identifier.</value>
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the client identifier.
        /// Restricts availability to a specific package of exposure.
        /// </summary>
        /// <value>The client identifier.</value>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the article identifier.
        /// Restricts availability to a specific recommendation.
        /// </summary>
        /// <value>The article identifier.</value>
        public string ArticleId { get; set; }

        /// <summary>
        /// Gets or sets the id of the aggregate in the current <see cref="IAggregateModel"/>.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the ETag for the <see cref="IAggregateModel"/>.
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="AggregateInfoModel"/> for this <see cref="IAggregateModel"/>.
        /// </summary>
        /// <remarks>
        /// Don't use it in the command operation.
        /// </remarks>
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Gets or sets the reason for this article recommendation.
        /// </summary>
        [Required]
        public ArticleRecommendationReasonModel Reason { get; set; }

        /// <summary>
        /// Gets or sets the source for this recommendation.
        /// </summary>
        [Required]
        public ArticleRecommendationSourceModel Source { get; set; }
    }
}
