/*
 * Read-side storage for article question results: one ArticleQuestionResultModel by id or a
 * PagedResult page for get-all, using the same query types the question result query handler
 * takes.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Infrastructure
{
    public interface IArticleQuestionResultReader
    {
        Task<ArticleQuestionResultModel> HandleAsync(ArticleQuestionResultGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleQuestionResultModel>> HandleAsync(ArticleQuestionResultGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
