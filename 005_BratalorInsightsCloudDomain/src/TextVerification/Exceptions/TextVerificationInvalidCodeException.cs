/*
 * Exception for a rejected verification code. Because it derives from InvalidOperationException,
 * handlers that catch that type also catch it, and its three constructors pass straight to the
 * base.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Exceptions
{
    public class TextVerificationInvalidCodeException : InvalidOperationException
    {
        public TextVerificationInvalidCodeException() : base()
        {
        }

        public TextVerificationInvalidCodeException(string message) : base(message)
        {
        }

        public TextVerificationInvalidCodeException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
