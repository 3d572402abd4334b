using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;

/// <summary>
/// Marks the requests that Administrator commands carry.
/// </summary>
public interface IAdministratorRequest : IAggregateRequest
{
}
