using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ProgramRunCommand can carry.
    /// </summary>
    public interface IProgramRunRequest : IAggregateRequest
    {
    }
}
