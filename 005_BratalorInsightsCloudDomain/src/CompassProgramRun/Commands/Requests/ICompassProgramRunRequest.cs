using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a CompassProgramRunCommand can carry.
    /// </summary>
    public interface ICompassProgramRunRequest : IAggregateRequest
    {
    }
}
