/*
 * Asks the orchestration to process a batch of account ids. AccountIds is marked Required for
 * data-annotation validation, and the constructor sets Full to false, which is also the default
 * for a bool.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Commands.Requests
{
    public class ArticleRecommendationOrchestrationProcessBatchRequest : IArticleRecommendationOrchestrationRequest, IAggregateRequest
    {
        [Required]
        public IEnumerable<string> AccountIds { get; set; }
        public bool Full { get; set; }

        public ArticleRecommendationOrchestrationProcessBatchRequest() => Full = false;
    }
}
