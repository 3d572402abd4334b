/*
 * Groups days, custom openings and exclusions as three sequences. No constructor sets them and
 * none is [Required], so each may be null.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingAvailabilityModel
    {
        public IEnumerable<AccountAppointmentSettingAvailabilityDayModel> Days { get; set; }
        public IEnumerable<AccountAppointmentSettingAvailabilityCustomOpeningModel> CustomOpenings { get; set; }
        public IEnumerable<AccountAppointmentSettingAvailabilityExclusionModel> Exclusions { get; set; }
    }
}
