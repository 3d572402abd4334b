/*
 * Signals overlapping custom openings. As an ArgumentException it reaches the same handlers as the
 * price and other overlap exceptions, not those that catch InvalidOperationException.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class InvalidAccountAppointmentSettingAvailabilityCustomOpeningsOverlapException : ArgumentException
    {
        /// <summary>
        /// The constructors only forward their arguments to ArgumentException.
        /// </summary>
        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsOverlapException()
            : base()
        { }

        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsOverlapException(string message)
            : base(message)
        { }

        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsOverlapException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
