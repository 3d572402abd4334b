using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Resend program run invite.
    /// </summary>
    public class ProgramRunResendInviteRequest : IProgramRunRequest
    {
    }
}
