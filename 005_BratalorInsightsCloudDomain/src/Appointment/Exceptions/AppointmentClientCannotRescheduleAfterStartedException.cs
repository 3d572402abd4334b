/*
 * Adds no state over InvalidOperationException; the parameterless, message and message-plus-inner
 * constructors only forward to the base, keeping the usual exception shapes.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Exceptions
{
    public class AppointmentClientCannotRescheduleAfterStartedException : InvalidOperationException
    {
        public AppointmentClientCannotRescheduleAfterStartedException() { }
        public AppointmentClientCannotRescheduleAfterStartedException(string message) : base(message) { }
        public AppointmentClientCannotRescheduleAfterStartedException(string message, Exception inner) : base(message, inner) { }
    }
}
