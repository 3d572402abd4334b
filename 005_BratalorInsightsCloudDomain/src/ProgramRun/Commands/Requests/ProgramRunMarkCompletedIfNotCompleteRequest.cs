using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Mark completed if not complete program run request.
    /// </summary>
    public class ProgramRunMarkCompletedIfNotCompleteRequest : IProgramRunRequest
    {
    }
}
