/*
 * Signals that a custom opening ends in the past. Unlike the overlap exceptions, it derives from
 * InvalidOperationException, so handlers that catch only ArgumentException will not catch it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class InvalidAccountAppointmentSettingAvailabilityCustomOpeningsEndDateInPastException : InvalidOperationException
    {
        /// <summary>
        /// The constructors only forward to the base constructors and add no state.
        /// </summary>
        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsEndDateInPastException()
            : base()
        { }

        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsEndDateInPastException(string message)
            : base(message)
        { }

        public InvalidAccountAppointmentSettingAvailabilityCustomOpeningsEndDateInPastException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
