/*
 * A subtype of ObjectAlreadyExistsException, so code that catches the base type also catches it;
 * its three constructors only forward message and inner exception.
 */
using System;
using ZettaVision.CloudCore.Domain.Exceptions;


namespace Bratalor.Insights.Cloud.Domain.Registration.Exceptions
{
    public class AccountUserIdAlreadyInUseException : ObjectAlreadyExistsException
    {
        #region Constructors

        public AccountUserIdAlreadyInUseException() {}

        public AccountUserIdAlreadyInUseException(string message) : base(message) {}

        public AccountUserIdAlreadyInUseException(string message, Exception inner) : base(message, inner) {}

        #endregion
    }
}
