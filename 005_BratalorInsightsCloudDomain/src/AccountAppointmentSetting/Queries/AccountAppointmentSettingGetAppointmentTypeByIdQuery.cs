/*
 * Names one appointment type by its setting's Id and its own AppointmentTypeId, both required
 * strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    public class AccountAppointmentSettingGetAppointmentTypeByIdQuery
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string AppointmentTypeId { get; set; }
    }
}
