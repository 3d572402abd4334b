/*
 * Exception for refusing to create a client whose parent is not linked; deriving from
 * InvalidOperationException lets generic invalid-operation handlers catch it.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Exceptions
{
  using System;

  public class InvitationCannotCreateClientParentIsNotLinkedException : InvalidOperationException
  {
    public InvitationCannotCreateClientParentIsNotLinkedException()
    {
    }

    public InvitationCannotCreateClientParentIsNotLinkedException(string message)
        : base(message)
    {
    }

    public InvitationCannotCreateClientParentIsNotLinkedException(string message, Exception inner)
        : base(message, inner)
    {
    }
  }
}
