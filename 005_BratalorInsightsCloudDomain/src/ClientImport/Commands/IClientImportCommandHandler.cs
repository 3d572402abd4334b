/*
 * Declares the write side for client imports. Each command is a ClientImportCommand wrapping one
 * request type, and C# overload resolution picks the HandleAsync that matches that request's type.
 * Every overload except removal returns the resulting ClientImportModel. Two overloads accept
 * run-completed and run-error requests that are defined in a shared run namespace rather than in
 * this domain.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands
{
    public interface IClientImportCommandHandler
    {
        Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportAddRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<RunCompletedRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<RunErrorRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangeRetryRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangeNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangePrimaryContactIdRequest> command, CancellationToken cancellationToken = default);
        Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportStartUpdateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Removal returns a bare Task, so callers get no model back and cannot read the removed
        /// import from this call.
        /// </summary>
        Task HandleAsync(ClientImportCommand<ClientImportRemoveRequest> command, CancellationToken cancellationToken = default);
    }
}
