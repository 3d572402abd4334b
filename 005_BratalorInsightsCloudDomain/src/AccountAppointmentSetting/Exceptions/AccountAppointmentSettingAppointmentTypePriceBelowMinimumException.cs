/*
 * Signals that an appointment type's price is under a minimum. Because it derives from
 * ArgumentException, any handler that catches ArgumentException also catches it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions
{
    public class AccountAppointmentSettingAppointmentTypePriceBelowMinimumException : ArgumentException
    {
        /// <summary>
        /// Each constructor only forwards its arguments to the matching base constructor and adds
        /// no state.
        /// </summary>
        public AccountAppointmentSettingAppointmentTypePriceBelowMinimumException()
            : base()
        { }

        public AccountAppointmentSettingAppointmentTypePriceBelowMinimumException(string message)
            : base(message)
        { }
        public AccountAppointmentSettingAppointmentTypePriceBelowMinimumException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
