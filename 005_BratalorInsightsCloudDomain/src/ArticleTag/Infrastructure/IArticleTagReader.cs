/*
 * Read-side storage for article tags: one ArticleTagModel by id or a PagedResult page for get-all,
 * matching the query types of IArticleTagQueryHandler.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure
{
    public interface IArticleTagReader
    {
        Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleTagModel>> HandleAsync(ArticleTagGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
