/*
 * Pairs an article tag request with the identifier of the tag it targets and the acting user id,
 * and the constraint admits only IArticleTagRequest types.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands
{
    public class ArticleTagCommand<T> : AggregateCommand<ArticleTagIdentifier, T>
        where T : IArticleTagRequest
    {
        public ArticleTagCommand(ArticleTagIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
