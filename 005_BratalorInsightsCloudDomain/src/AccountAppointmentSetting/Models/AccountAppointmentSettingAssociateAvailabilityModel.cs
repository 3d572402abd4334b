/*
 * Declares the data shapes for availability. An associate's Id is paired with an availability
 * model. A custom opening spans a start and end DateTime. A day has an Id and a list of blocks,
 * and each block is bounded by TimeSpan start and end values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingAssociateAvailabilityModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public AccountAppointmentSettingAvailabilityModel Availability { get; set; }
    }

    public class AccountAppointmentSettingAvailabilityCustomOpeningModel
    {
        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public DateTime EndDate { get; set; }
    }

    public class AccountAppointmentSettingAvailabilityDayModel
    {
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Blocks carries no [Required], so a day may arrive with null blocks as well as an empty
        /// list.
        /// </summary>
        public IEnumerable<AccountAppointmentSettingAvailabilityDayBlockModel> Blocks { get; set; }
    }

    public class AccountAppointmentSettingAvailabilityDayBlockModel
    {
        [Required]
        public TimeSpan Start { get; set; }

        [Required]
        public TimeSpan End { get; set; }
    }
}
