/*
 * Write contract for account devices: create, refresh and deactivate, each an overload that takes
 * its request in an AccountDeviceCommand and returns the resulting AccountDeviceModel.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands
{
    public interface IAccountDeviceCommandHandler
    {
        Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceCreateRequest> command, CancellationToken cancellationToken = default);

        Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceRefreshRequest> command, CancellationToken cancellationToken = default);

        Task<AccountDeviceModel> HandleAsync(AccountDeviceCommand<AccountDeviceDeactivateRequest> command, CancellationToken cancellationToken = default);
    }
}
