using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Marks the requests that Service commands carry.
/// </summary>
public interface IServiceRequest : IAggregateRequest
{
}
