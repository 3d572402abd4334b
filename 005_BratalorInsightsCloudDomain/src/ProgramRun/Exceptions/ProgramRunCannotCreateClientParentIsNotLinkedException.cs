/*
 * A distinct InvalidOperationException subtype named for refusing to create a client when the
 * parent is not linked. Catching InvalidOperationException still covers it, and its constructors
 * only forward message and inner exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunCannotCreateClientParentIsNotLinkedException : InvalidOperationException
    {
        public ProgramRunCannotCreateClientParentIsNotLinkedException()
        {
        }

        public ProgramRunCannotCreateClientParentIsNotLinkedException(string message)
            : base(message)
        {
        }

        public ProgramRunCannotCreateClientParentIsNotLinkedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
