/*
 * A distinct InvalidOperationException subtype named for refusing to share a report with a client
 * on a blocked account. Catching InvalidOperationException still covers it, and its constructors
 * only forward message and inner exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunCannotShareReportWithClientAccountIsBlockedException : InvalidOperationException
    {
        public ProgramRunCannotShareReportWithClientAccountIsBlockedException()
        {
        }

        public ProgramRunCannotShareReportWithClientAccountIsBlockedException(string message)
            : base(message)
        {
        }

        public ProgramRunCannotShareReportWithClientAccountIsBlockedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
