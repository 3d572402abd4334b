/*
 * Binds an ArticleIdentifier, an article request and the acting user's id into one command. T is
 * limited to IArticleRequest types.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands
{
    using Bratalor.Insights.Cloud.Domain.Article.Commands.Requests;
    using ZettaVision.CloudCore.Domain;

    public class ArticleCommand<T> : AggregateCommand<ArticleIdentifier, T>
        where T : IArticleRequest
    {
        public ArticleCommand(ArticleIdentifier identifier, T request, string userId) 
            : base(identifier, request, userId)
        { }
    }
}
