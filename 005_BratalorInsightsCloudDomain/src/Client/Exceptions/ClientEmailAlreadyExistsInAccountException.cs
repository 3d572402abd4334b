/*
 * A subtype of ObjectAlreadyExistsException with empty, message, and message-plus-inner
 * constructors, each forwarding to the matching base constructor.
 */
using System;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.Client.Exceptions
{
    /// <summary>
    /// Handlers for ObjectAlreadyExistsException also catch this type.
    /// </summary>
    public class ClientEmailAlreadyExistsInAccountException : ObjectAlreadyExistsException
    {
        public ClientEmailAlreadyExistsInAccountException()
        {
            
        }

        public ClientEmailAlreadyExistsInAccountException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// inner is kept as InnerException, so the underlying failure stays reachable.
        /// </summary>
        public ClientEmailAlreadyExistsInAccountException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
