/*
 * Holds one availability exclusion as a StartDate/EndDate pair, both marked [Required] for
 * DataAnnotations validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingAvailabilityExclusionModel
    {
        [Required]
        public DateTime StartDate { get; set; }
        
        [Required]
        public DateTime EndDate { get; set; }
    }
}
