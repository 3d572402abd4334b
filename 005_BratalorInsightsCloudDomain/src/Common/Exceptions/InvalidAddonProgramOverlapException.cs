/*
 * Subclass of InvalidOperationException whose three constructors add no state of their own and
 * hand their message and inner exception to the base.
 */
using System;
namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public class InvalidAddonProgramOverlapException : InvalidOperationException
    {
        public InvalidAddonProgramOverlapException()
        {

        }

        public InvalidAddonProgramOverlapException(string message) :
            base(message)
        {
        }

        public InvalidAddonProgramOverlapException(string message, Exception inner) :
            base(message, inner)
        {
        }
    }
}
