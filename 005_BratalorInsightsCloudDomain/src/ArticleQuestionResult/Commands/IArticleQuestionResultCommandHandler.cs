/*
 * Write contract for article question results with one command that changes article ids; it
 * returns a bare Task, so no model comes back.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands
{
    /// <summary>
    /// Handler for command article question result
    /// </summary>
    public interface IArticleQuestionResultCommandHandler
    {
        Task HandleAsync(ArticleQuestionResultCommand<ArticleQuestionResultChangeArticleIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
