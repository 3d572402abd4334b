/*
 * Serves reads of tag count orchestrations by id, as a list, or as the last one by forwarding each
 * query to the injected reader. Each method casts that reader to IOrchestrationSequentialReader of
 * the orchestration model. The injected object must also implement that interface, or the cast
 * throws InvalidCastException when the method runs. No validation, caching or mapping happens
 * here, and results come back from the reader unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Queries
{
    public class ArticleTagCountOrchestrationQueryHandler : IArticleTagCountOrchestrationQueryHandler, IOrchestrationQueryHandler<ArticleTagCountOrchestrationModel>
    {
        private readonly IArticleTagCountOrchestrationReader articleTagCountOrchestrationReader;

        public ArticleTagCountOrchestrationQueryHandler(IArticleTagCountOrchestrationReader articleTagCountOrchestrationReader)
        {
            this.articleTagCountOrchestrationReader = articleTagCountOrchestrationReader;
        }

        /// <summary>
        /// The outcome for an id with no orchestration is whatever the reader does.
        /// </summary>
        public async Task<ArticleTagCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await ((IOrchestrationSequentialReader<ArticleTagCountOrchestrationModel>)articleTagCountOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ArticleTagCountOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await ((IOrchestrationSequentialReader<ArticleTagCountOrchestrationModel>)articleTagCountOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Which orchestration counts as last is decided by the reader.
        /// </summary>
        public async Task<ArticleTagCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await ((IOrchestrationSequentialReader<ArticleTagCountOrchestrationModel>)articleTagCountOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
