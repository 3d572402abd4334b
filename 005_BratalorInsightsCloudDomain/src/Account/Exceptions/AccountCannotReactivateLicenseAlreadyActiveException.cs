/*
 * Raised when a reactivation is refused because the license is already active. It derives from
 * InvalidOperationException, so handlers that catch that base type also catch it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Account.Exceptions
{
    public class AccountCannotReactivateLicenseAlreadyActiveException : InvalidOperationException
    {
        public AccountCannotReactivateLicenseAlreadyActiveException()
        {
        }
    
        public AccountCannotReactivateLicenseAlreadyActiveException(string message)
            : base(message)
        {
        }
    
        public AccountCannotReactivateLicenseAlreadyActiveException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
