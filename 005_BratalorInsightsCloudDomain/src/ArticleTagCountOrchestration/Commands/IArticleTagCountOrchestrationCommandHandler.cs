/*
 * Declares the commands for an article tag count orchestration. There is one HandleAsync overload
 * per request type, each wrapped in ArticleTagCountOrchestrationCommand, so the compiler picks the
 * overload from the generic argument. Create, rewind and terminate return the orchestration model.
 * Create is the only one that carries an input model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands
{
    public interface IArticleTagCountOrchestrationCommandHandler
    {
        Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationCreateRequest<ArticleTagCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the other three overloads, this one returns a process result model rather than
        /// the orchestration model.
        /// </summary>
        Task<ArticleTagCountOrchestrationProcessResultModel> HandleAsync(ArticleTagCountOrchestrationCommand<ArticleTagCountOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleTagCountOrchestrationModel> HandleAsync(ArticleTagCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
