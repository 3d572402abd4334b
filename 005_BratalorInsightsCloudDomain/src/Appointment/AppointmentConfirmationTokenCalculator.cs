using System;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Appointment
{
    public static class AppointmentConfirmationTokenCalculator
    {
        /// <summary>
        /// Calculate the confirmation token for an appointment
        /// </summary>
        /// <param name="accountId">AccountId</param>
        /// <param name="appointmentId">Appointment id</param>
        /// <param name="salt">Salt from the settings</param>
        /// <returns></returns>
        public static string Calculate(string accountId, string appointmentId, string salt)
        {
            if (accountId == null) throw new ArgumentNullException(nameof(accountId));
            if (appointmentId == null) throw new ArgumentNullException(nameof(appointmentId));
            return Md5Hasher.GetHash($"{accountId}.{appointmentId}.{salt}").ToLowerInvariant();
        }

        /// <summary>
        /// Check if given confirmation token is valid
        /// </summary>
        /// <param name="accountId">AccountId</param>
        /// <param name="appointmentId">Appointment id</param>
        /// <param name="confirmationToken">Confirmation token</param>
        /// <param name="salt">Salt from the settings</param>
        /// <returns>Returns true if the hash match the one calculated from the other values</returns>
        public static bool IsValidToken(string accountId, string appointmentId, string confirmationToken, string salt)
        {
            return string.Equals(Calculate(accountId, appointmentId, salt), confirmationToken, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
