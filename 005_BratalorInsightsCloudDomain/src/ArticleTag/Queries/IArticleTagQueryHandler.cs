/*
 * Read contract for article tags: lookups by id, by name and a paged get-all, plus FromCache query
 * variants that return one tag or an unpaged IEnumerable.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    public interface IArticleTagQueryHandler
    {
        Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<ArticleTagModel> HandleAsync(ArticleTagGetByNameQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ArticleTagModel>> HandleAsync(ArticleTagGetAllQuery query, CancellationToken cancellationToken = default);

        Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdFromCacheQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the paged get-all, this variant returns a plain IEnumerable with no page
        /// information.
        /// </summary>
        Task<IEnumerable<ArticleTagModel>> HandleAsync(ArticleTagGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
    }
}
