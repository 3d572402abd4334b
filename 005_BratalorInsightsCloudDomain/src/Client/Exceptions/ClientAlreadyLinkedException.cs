/*
 * A subtype of InvalidOperationException with empty, message, and message-plus-inner constructors.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Client.Exceptions
{
    /// <summary>
    /// Any catch of InvalidOperationException also catches this type, so a more specific handler
    /// must be listed before it.
    /// </summary>
    public class ClientAlreadyLinkedException : InvalidOperationException
    {
        public ClientAlreadyLinkedException()
        {
            
        }

        public ClientAlreadyLinkedException(string message)
            : base(message)
        {
        }

        public ClientAlreadyLinkedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
