using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DosageTypeCommand can carry.
    /// </summary>
    public interface IDosageTypeRequest : IAggregateRequest
    {
    }
}
