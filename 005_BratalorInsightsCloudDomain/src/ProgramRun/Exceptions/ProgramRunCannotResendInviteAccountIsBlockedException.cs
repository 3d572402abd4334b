/*
 * A distinct InvalidOperationException subtype named for refusing to resend an invite on a blocked
 * account. Catching InvalidOperationException still covers it, and its constructors only forward
 * message and inner exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunCannotResendInviteAccountIsBlockedException : InvalidOperationException
    {
        public ProgramRunCannotResendInviteAccountIsBlockedException()
        {
        }

        public ProgramRunCannotResendInviteAccountIsBlockedException(string message)
            : base(message)
        {
        }

        public ProgramRunCannotResendInviteAccountIsBlockedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
