/*
 * Exception with no members beyond the three standard constructors; because it subclasses
 * ArgumentException, any handler that catches ArgumentException also catches it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Exceptions
{
    public class AccountAppointmentPriceBelowMinimumException : ArgumentException
    {
        public AccountAppointmentPriceBelowMinimumException() { }
        public AccountAppointmentPriceBelowMinimumException(string message) : base (message) { }
        public AccountAppointmentPriceBelowMinimumException(string message, Exception inner) : base(message, inner) { }
    }
}
