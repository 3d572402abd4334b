/*
 * Exception that adds nothing to InvalidOperationException: its three constructors forward the
 * message and inner exception unchanged, so any catch of InvalidOperationException also catches
 * it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Exceptions
{
    public class AppointmentClientCannotCancelAfterLatestCancellationException : InvalidOperationException
    {
        public AppointmentClientCannotCancelAfterLatestCancellationException() { }
        public AppointmentClientCannotCancelAfterLatestCancellationException(string message) : base(message) { }
        public AppointmentClientCannotCancelAfterLatestCancellationException(string message, Exception inner) : base(message, inner) { }
    }
}
