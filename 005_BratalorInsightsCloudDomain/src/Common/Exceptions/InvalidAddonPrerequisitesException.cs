/*
 * Derives from InvalidOperationException, so catching that base type also catches this one. Each
 * constructor just forwards its arguments to the base.
 */
using System;
namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public class InvalidAddonPrerequisitesException : InvalidOperationException
    {
        public InvalidAddonPrerequisitesException()
        {

        }

        public InvalidAddonPrerequisitesException(string message) :
            base(message)
        {
        }

        public InvalidAddonPrerequisitesException(string message, Exception inner) :
            base(message, inner)
        {
        }
    }
}
