/*
 * Signals overlapping blocks within availability days. It derives from ArgumentException, so any
 * ArgumentException handler also catches it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class InvalidAccountAppointmentSettingAvailabilityDayBlocksOverlapException : ArgumentException
    {
        /// <summary>
        /// The constructors only pass the message and inner exception through to the base.
        /// </summary>
        public InvalidAccountAppointmentSettingAvailabilityDayBlocksOverlapException()
            : base()
        { }

        public InvalidAccountAppointmentSettingAvailabilityDayBlocksOverlapException(string message)
            : base(message)
        { }

        public InvalidAccountAppointmentSettingAvailabilityDayBlocksOverlapException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
