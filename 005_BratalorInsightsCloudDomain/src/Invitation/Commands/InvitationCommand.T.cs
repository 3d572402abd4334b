/*
 * Binds an invitation request payload to the invitation it targets, passing identifier, request
 * and optional user id unchanged to the generic aggregate command base.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands
{
  using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
  using ZettaVision.CloudCore.Domain;

  public class InvitationCommand<T> : AggregateCommand<InvitationIdentifier, T> where T : IInvitationRequest
  {
    public InvitationCommand(InvitationIdentifier identifier, T request, string userId = null)
      : base(identifier, request, userId)
    {
    }
  }
}
