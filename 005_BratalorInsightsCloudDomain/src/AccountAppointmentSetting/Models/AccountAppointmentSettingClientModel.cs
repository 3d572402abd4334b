/*
 * Holds a client's booking options. The constructor allows both remote and in-person appointments,
 * turns on both notification flags, presets the time windows and leaves no buffer gap.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingClientModel
    {
        public AccountAppointmentSettingClientModel()
        {
            AllowRemote = true;
            AllowInPerson = true;
            
            SendClientAppointmentReminders = true;
            SendAccountAppointmentNotifications = true;

            // Default windows are 1 hour for Earliest, 365 days for Latest and 1 day for
            // LatestCancellation.
            Earliest = TimeSpan.FromHours(1);
            Latest = TimeSpan.FromDays(365);
            LatestCancellation = TimeSpan.FromDays(1);
            BufferGap = null;
        }

        public bool AllowRemote { get; set; }
        public bool AllowInPerson { get; set; }
        
        public bool SendClientAppointmentReminders { get; set; }
        public bool SendAccountAppointmentNotifications { get; set; }

        [Required]
        public TimeSpan Earliest { get; set; }
        
        [Required]
        public TimeSpan Latest { get; set; }
        
        [Required]
        public TimeSpan LatestCancellation { get; set; }
        
        /// <summary>
        /// This is the only nullable property here, so null stands for "no buffer gap", which is
        /// also its default. The [Required] TimeSpan properties above can never hold null.
        /// </summary>
        public TimeSpan? BufferGap { get; set; }
    }
}
