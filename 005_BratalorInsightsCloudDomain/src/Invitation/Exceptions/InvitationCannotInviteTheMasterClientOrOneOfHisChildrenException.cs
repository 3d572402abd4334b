/*
 * Exception for rejecting an invitation aimed at the master client or one of its children; as an
 * InvalidOperationException it is caught by any handler of that base type.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Exceptions
{
  using System;

  public class InvitationCannotInviteTheMasterClientOrOneOfHisChildrenException : InvalidOperationException
  {
    public InvitationCannotInviteTheMasterClientOrOneOfHisChildrenException()
    {
    }

    public InvitationCannotInviteTheMasterClientOrOneOfHisChildrenException(string message)
        : base(message)
    {
    }

    public InvitationCannotInviteTheMasterClientOrOneOfHisChildrenException(string message, Exception inner)
        : base(message, inner)
    {
    }
  }
}
