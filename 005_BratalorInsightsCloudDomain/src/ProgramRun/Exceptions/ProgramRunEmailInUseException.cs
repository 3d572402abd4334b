/*
 * A distinct InvalidOperationException subtype named for an email already in use. Catching
 * InvalidOperationException still covers it, and its constructors only forward message and inner
 * exception.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions
{
    public class ProgramRunEmailInUseException : InvalidOperationException
    {
        public ProgramRunEmailInUseException()
        {
        }

        public ProgramRunEmailInUseException(string message)
            : base(message)
        {
        }

        public ProgramRunEmailInUseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
