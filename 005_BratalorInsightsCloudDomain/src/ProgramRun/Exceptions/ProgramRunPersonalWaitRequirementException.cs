/*
 * A distinct InvalidOperationException subtype named for a personal wait requirement. Catching
 * InvalidOperationException still covers it, and its constructors only forward message and inner
 * exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunPersonalWaitRequirementException : InvalidOperationException
    {
        public ProgramRunPersonalWaitRequirementException()
        {
        }

        public ProgramRunPersonalWaitRequirementException(string message)
            : base(message)
        {
        }

        public ProgramRunPersonalWaitRequirementException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
