/*
 * A distinct InvalidOperationException subtype named for refusing to create a program run on a
 * blocked account. Callers can catch it on its own, and its constructors only forward message and
 * inner exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunCannotCreateAccountIsBlockedException : InvalidOperationException
    {
        public ProgramRunCannotCreateAccountIsBlockedException()
        {
        }

        public ProgramRunCannotCreateAccountIsBlockedException(string message)
            : base(message)
        {
        }

        public ProgramRunCannotCreateAccountIsBlockedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
