using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;

/// <summary>
/// Marks the requests that ScanResult commands carry.
/// </summary>
public interface IScanResultRequest : IAggregateRequest
{
}
