using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a InvitationCommand can carry.
    /// </summary>
    public interface IInvitationRequest : IAggregateRequest
    {
    }
}
