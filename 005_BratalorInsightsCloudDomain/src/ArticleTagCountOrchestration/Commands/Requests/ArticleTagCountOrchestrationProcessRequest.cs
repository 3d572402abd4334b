using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests
{
    /// <summary>
    /// Represents the request to process the orchestration for article tags count
    /// </summary>
    public class ArticleTagCountOrchestrationProcessRequest : IArticleTagCountOrchestrationRequest
    {
        /// <summary>
        /// Gets or sets the input for running the orchestration.
        /// </summary>
        [Required]
        public ArticleTagCountOrchestrationInputModel Input { get; set; }
    }
}
