/*
 * Write side for account emails, with a single operation: create an email from its request and
 * return the resulting AccountEmailModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands
{
    public interface IAccountEmailCommandHandler
    {
        Task<AccountEmailModel> HandleAsync(AccountEmailCommand<AccountEmailCreateRequest> command, CancellationToken cancellationToken = default);
    }
}
