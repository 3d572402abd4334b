/*
 * Wraps a client-article request with the identifier of the aggregate it targets and an optional
 * acting user id, and hands all three to the base command unchanged.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands
{
    public class ClientArticleCommand<T> : AggregateCommand<ClientArticleIdentifier, T> where T: IClientArticleRequest
    {
        public ClientArticleCommand(ClientArticleIdentifier identifier, T request, string userId = null) : base(identifier, request, userId) 
        { }
    }
}
