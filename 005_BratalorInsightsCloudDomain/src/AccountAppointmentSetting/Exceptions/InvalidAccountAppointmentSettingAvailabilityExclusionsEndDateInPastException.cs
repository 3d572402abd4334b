/*
 * Signals that an exclusion ends in the past. Like the custom-opening end-date exception, it
 * derives from InvalidOperationException rather than ArgumentException, so handlers must catch
 * that type.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class InvalidAccountAppointmentSettingAvailabilityExclusionsEndDateInPastException : InvalidOperationException
    {
        /// <summary>
        /// The constructors forward to InvalidOperationException and add no state.
        /// </summary>
        public InvalidAccountAppointmentSettingAvailabilityExclusionsEndDateInPastException()
            : base()
        { }

        public InvalidAccountAppointmentSettingAvailabilityExclusionsEndDateInPastException(string message)
            : base(message)
        { }

        public InvalidAccountAppointmentSettingAvailabilityExclusionsEndDateInPastException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
