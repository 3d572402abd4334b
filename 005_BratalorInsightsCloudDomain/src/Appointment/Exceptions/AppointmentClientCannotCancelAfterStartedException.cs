/*
 * Separate InvalidOperationException subtype with only pass-through constructors, so callers can
 * catch this case on its own or through a broader InvalidOperationException handler.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Exceptions
{
    public class AppointmentClientCannotCancelAfterStartedException : InvalidOperationException
    {
        public AppointmentClientCannotCancelAfterStartedException() { }
        public AppointmentClientCannotCancelAfterStartedException(string message) : base(message) { }
        public AppointmentClientCannotCancelAfterStartedException(string message, Exception inner) : base(message, inner) { }
    }
}
