/*
 * Declares the two agreement commands, add and change, each returning the resulting agreement
 * model; the overload is chosen by the request type inside the command.
 */
namespace Bratalor.Central.Cloud.Domain.Agreement.Commands
{
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.Agreement.Models;

    public interface IAgreementCommandHandler
    {
        Task<AgreementModel> HandleAsync(AgreementCommand<AgreementAddRequest> command, CancellationToken cancellationToken = default);

        Task<AgreementModel> HandleAsync(AgreementCommand<AgreementChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
