/*
 * Declares the client article queries as HandleAsync overloads chosen by query type. Besides the
 * by-id and paged lookups it shares with IClientArticleReader, it offers paged summaries and paged
 * results combined with an article summary. It also returns a ClientArticleUrlModel for the URL
 * query.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    public interface IClientArticleQueryHandler
    {
        Task<ClientArticleModel> HandleAsync(ClientArticleGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientArticleSummaryModel>> HandleAsync(ClientArticleGetAllSummaryQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientArticleModel>> HandleAsync(ClientArticleGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientArticleWithArticleSummaryModel>> HandleAsync(ClientArticleGetAllWithArticleSummaryQuery query, CancellationToken cancellationToken = default);
        Task<ClientArticleUrlModel> HandleAsync(ClientArticleGetUrlQuery query, CancellationToken cancellationToken = default);
    }
}
