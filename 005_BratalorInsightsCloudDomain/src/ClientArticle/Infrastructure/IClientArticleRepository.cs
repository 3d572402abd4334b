using Bratalor.Insights.Cloud.Domain.ClientArticle.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure
{
    /// <summary>
    /// Loads and saves ClientArticle aggregates.
    /// </summary>
    public interface IClientArticleRepository : IAggregateRepository<ClientArticleIdentifier, ClientArticleAggregate, ClientArticleModel>
    {
    }
}
