/*
 * Declares the client article commands: creating a client article and resending one. Both return
 * the resulting ClientArticleModel through HandleAsync overloads chosen by request type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands
{
    public interface IClientArticleCommandHandler
    {
        Task<ClientArticleModel> HandleAsync(ClientArticleCommand<ClientArticleCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ClientArticleModel> HandleAsync(ClientArticleCommand<ClientArticleResendRequest> command, CancellationToken cancellationToken = default);
    }
}
