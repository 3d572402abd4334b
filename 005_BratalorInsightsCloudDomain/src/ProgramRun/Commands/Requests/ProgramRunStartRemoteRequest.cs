using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Start remote program run request.
    /// </summary>
    public class ProgramRunStartRemoteRequest : IProgramRunRequest
    {
    }
}
