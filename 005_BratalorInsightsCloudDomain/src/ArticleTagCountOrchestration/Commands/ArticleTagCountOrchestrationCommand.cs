/*
 * Wraps an orchestration request of type T with the identifier of the article tag count
 * orchestration it targets, so the command handler can dispatch on the request type.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands
{
    /// <summary>
    /// T only has to be an aggregate request, so create, rewind, terminate and process requests all
    /// travel in this one command type.
    /// </summary>
    public class ArticleTagCountOrchestrationCommand<T> : AggregateCommand<ArticleTagCountOrchestrationIdentifier, T>
    where T : IAggregateRequest
    {
        /// <summary>
        /// Passes null as the user id, so commands built here carry no executing user.
        /// </summary>
        public ArticleTagCountOrchestrationCommand(ArticleTagCountOrchestrationIdentifier identifier, T request) : base(identifier, request, null) { }
    }
}
