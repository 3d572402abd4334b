/*
 * Carries one Url string, marked [Required] for DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingUrlModel
    {
        [Required]
        public string Url { get; set; }
    }
}
