/*
 * Derives from ArgumentException, not InvalidOperationException, so handlers for ArgumentException
 * catch it. The constructors only forward to the base.
 */
using System;
namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public class SlackException : ArgumentException
    {
        public SlackException()
        {

        }

        public SlackException(string message) :
            base(message)
        {
        }

        public SlackException(string message, Exception inner) :
            base(message, inner)
        {
        }
    }
}
