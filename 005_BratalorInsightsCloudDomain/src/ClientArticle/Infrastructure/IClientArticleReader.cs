/*
 * Declares read-side access for client articles: a lookup by id and a paged listing. Both
 * signatures reappear in IClientArticleQueryHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Queries;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure
{
    public interface IClientArticleReader
    {
        Task<ClientArticleModel> HandleAsync(ClientArticleGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientArticleModel>> HandleAsync(ClientArticleGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
