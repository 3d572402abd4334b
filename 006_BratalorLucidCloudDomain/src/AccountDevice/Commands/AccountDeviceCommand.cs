/*
 * Wraps an account-device request together with its device identifier and optional user id into a
 * typed aggregate command.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands;

public class AccountDeviceCommand<T> : AggregateCommand<AccountDeviceIdentifier, T>
    where T : IAccountDeviceRequest
{
    public AccountDeviceCommand(AccountDeviceIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
    {
    }
}
