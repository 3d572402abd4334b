/*
 * Empty request that marks an account-device deactivation command.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;

public class AccountDeviceDeactivateRequest : IAccountDeviceRequest, IAggregateRequest
{
}
