/*
 * Signals overlapping availability exclusions. It derives from ArgumentException, matching the
 * other overlap exceptions.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class InvalidAccountAppointmentSettingAvailabilityExclusionsOverlapException : ArgumentException
    {
        /// <summary>
        /// The constructors only forward their arguments to the ArgumentException base.
        /// </summary>
        public InvalidAccountAppointmentSettingAvailabilityExclusionsOverlapException()
            : base()
        { }

        public InvalidAccountAppointmentSettingAvailabilityExclusionsOverlapException(string message)
            : base(message)
        { }

        public InvalidAccountAppointmentSettingAvailabilityExclusionsOverlapException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
