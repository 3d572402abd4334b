using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;

/// <summary>
/// Marks the requests that AccountDevice commands carry.
/// </summary>
public interface IAccountDeviceRequest : IAggregateRequest
{
}
