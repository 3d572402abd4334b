using System;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.Client.Exceptions
{
    /// <summary>
    /// Throw when the client already exists in the account
    /// </summary>
    public class ClientEmailAlreadyExistsInAccountException : ObjectAlreadyExistsException
    {
        /// <inheritdoc />
        public ClientEmailAlreadyExistsInAccountException()
        {
        }

        /// <inheritdoc />
        public ClientEmailAlreadyExistsInAccountException(string message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public ClientEmailAlreadyExistsInAccountException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
