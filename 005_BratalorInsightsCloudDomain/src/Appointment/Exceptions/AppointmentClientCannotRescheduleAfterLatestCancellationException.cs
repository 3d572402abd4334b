/*
 * Pass-through subtype of InvalidOperationException; since it adds no fields or behaviour, only
 * its type tells it apart from the other appointment exceptions.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Exceptions
{
    public class AppointmentClientCannotRescheduleAfterLatestCancellationException : InvalidOperationException
    {
        public AppointmentClientCannotRescheduleAfterLatestCancellationException() { }
        public AppointmentClientCannotRescheduleAfterLatestCancellationException(string message) : base(message) { }
        public AppointmentClientCannotRescheduleAfterLatestCancellationException(string message, Exception inner) : base(message, inner) { }
    }
}
