/*
 * Exception type derived from InvalidOperationException, so handlers for that base type also catch
 * it. Its three constructors only pass their arguments to the base class.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public class InvalidAddAddonTooCloseToEndPeriodException : InvalidOperationException
    {
        public InvalidAddAddonTooCloseToEndPeriodException()
        {

        }

        public InvalidAddAddonTooCloseToEndPeriodException(string message) :
            base(message)
        {
        }

        public InvalidAddAddonTooCloseToEndPeriodException(string message, Exception inner) :
            base(message, inner)
        {
        }
    }
}
