/*
 * Signals that an invitation for a client already exists; deriving from
 * ObjectAlreadyExistsException lets callers treat it like any other duplicate-object error.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Exceptions
{
  using System;
  using ZettaVision.CloudCore.Domain.Exceptions;

  public class InvitationForClientAlreadyExistException : ObjectAlreadyExistsException
  {
    public InvitationForClientAlreadyExistException()
    {
    }

    public InvitationForClientAlreadyExistException(string message)
        : base(message)
    {
    }

    public InvitationForClientAlreadyExistException(string message, Exception inner)
        : base(message, inner)
    {
    }
  }
}
