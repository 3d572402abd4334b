/*
 * Wraps an article-product request of type T with its aggregate identifier and the requesting user
 * id, passing all three unchanged to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands
{
    public class ArticleProductCommand<T> : AggregateCommand<ArticleProductIdentifier, T> where T : IArticleProductRequest
    {
        public ArticleProductCommand(ArticleProductIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
