/*
 * Write contract for article tags: create a tag or change its counts. Each action is an overload
 * chosen by the request type inside ArticleTagCommand, and both return an ArticleTagModel.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands
{
    /// <summary>
    /// Handler for command article tag
    /// </summary>
    public interface IArticleTagCommandHandler
    {
        Task<ArticleTagModel> HandleAsync(ArticleTagCommand<ArticleTagCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ArticleTagModel> HandleAsync(ArticleTagCommand<ArticleTagChangeCountsRequest> command, CancellationToken cancellationToken = default);
    }
}
