/*
 * A subtype of ObjectAlreadyExistsException, so handlers of the base type also catch it; the three
 * constructors only pass message and inner exception on.
 */
using System;
using ZettaVision.CloudCore.Domain.Exceptions;


namespace Bratalor.Insights.Cloud.Domain.Registration.Exceptions
{
    public class Auth0EmailAlreadyInUseException : ObjectAlreadyExistsException
    {
        #region Constructors

        public Auth0EmailAlreadyInUseException() {}

        public Auth0EmailAlreadyInUseException(string message) : base(message) {}

        public Auth0EmailAlreadyInUseException(string message, Exception inner) : base(message, inner) {}

        #endregion
    }
}
