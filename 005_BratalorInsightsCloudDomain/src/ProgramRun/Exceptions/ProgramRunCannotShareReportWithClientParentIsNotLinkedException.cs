/*
 * A distinct InvalidOperationException subtype named for refusing to share a report with a client
 * whose parent is not linked. Catching InvalidOperationException still covers it, and its
 * constructors only forward message and inner exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunCannotShareReportWithClientParentIsNotLinkedException : InvalidOperationException
    {
        public ProgramRunCannotShareReportWithClientParentIsNotLinkedException()
        {
        }

        public ProgramRunCannotShareReportWithClientParentIsNotLinkedException(string message)
            : base(message)
        {
        }

        public ProgramRunCannotShareReportWithClientParentIsNotLinkedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
