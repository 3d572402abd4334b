using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a MethylationProgramRunCommand can carry.
    /// </summary>
    public interface IMethylationProgramRunRequest : IAggregateRequest
    {
    }
}
