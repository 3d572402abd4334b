using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Infrastructure
{
    /// <summary>
    /// Loads and saves ArticleQuestionResult aggregates.
    /// </summary>
    public interface IArticleQuestionResultRepository : IAggregateRepository<ArticleQuestionResultIdentifier, ArticleQuestionResultAggregate, ArticleQuestionResultModel>
    {
    }
}
