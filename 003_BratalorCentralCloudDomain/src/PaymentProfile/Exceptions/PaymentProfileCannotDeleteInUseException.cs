/*
 * Signals that a payment profile cannot be removed because an active subscription uses it, with
 * the three standard exception constructors.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Exceptions;

public class PaymentProfileCannotDeleteInUseException : InvalidOperationException
{
    public PaymentProfileCannotDeleteInUseException()
    {
    }

    public PaymentProfileCannotDeleteInUseException(string message)
        : base(message)
    {
    }

    public PaymentProfileCannotDeleteInUseException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
