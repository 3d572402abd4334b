/*
 * Exception for refusing to accept an invitation on an archived associate. It derives from
 * InvalidOperationException, so catch blocks for that type also catch it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Associate.Exceptions
{
    public class AssociateCannotAcceptArchivedInvitationException : InvalidOperationException
    {
        public AssociateCannotAcceptArchivedInvitationException():base()
        {

        }

        public AssociateCannotAcceptArchivedInvitationException(string message):base(message)
        {

        }

        public AssociateCannotAcceptArchivedInvitationException(string message, Exception inner):base(message, inner)
        {

        }
    }
}
