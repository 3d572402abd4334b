/*
 * Request with no fields, asking for the whole device user to be deleted.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;

using ZettaVision.CloudCore.Domain.Requests;

public class DeviceUserRemoveRequest : IDeviceUserRequest
{
}
