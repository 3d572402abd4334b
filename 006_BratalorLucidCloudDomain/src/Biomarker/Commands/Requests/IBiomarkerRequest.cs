using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

/// <summary>
/// Marks the requests that Biomarker commands carry.
/// </summary>
public interface IBiomarkerRequest : IAggregateRequest
{
}
