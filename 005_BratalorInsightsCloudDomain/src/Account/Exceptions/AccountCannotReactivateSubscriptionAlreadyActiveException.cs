/*
 * Signals a refused reactivation because the subscription is already active. As an
 * InvalidOperationException subtype, it is caught by any handler written for that base type.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Account.Exceptions
{
    public class AccountCannotReactivateSubscriptionAlreadyActiveException : InvalidOperationException
    {
        public AccountCannotReactivateSubscriptionAlreadyActiveException()
        {
        }
    
        public AccountCannotReactivateSubscriptionAlreadyActiveException(string message)
            : base(message)
        {
        }
    
        public AccountCannotReactivateSubscriptionAlreadyActiveException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
