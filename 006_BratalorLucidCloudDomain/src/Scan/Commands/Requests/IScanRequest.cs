using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

/// <summary>
/// Marks the requests that Scan commands carry.
/// </summary>
public interface IScanRequest : IAggregateRequest
{
}
