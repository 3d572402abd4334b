/*
 * Derives from InvalidOperationException and adds no members. The constructors only forward
 * message and inner exception to the base class.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public class RunNotRequriedException : InvalidOperationException
    {
        public RunNotRequriedException()
        {

        }

        public RunNotRequriedException(string message) :
            base(message)
        {
        }

        public RunNotRequriedException(string message, Exception inner) :
            base(message, inner)
        {
        }
    }
}
