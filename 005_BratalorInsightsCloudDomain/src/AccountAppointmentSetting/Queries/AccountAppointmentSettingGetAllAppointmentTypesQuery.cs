/*
 * Asks for the appointment types of the setting with the given Id; a null Archived returns all of
 * them.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    public class AccountAppointmentSettingGetAllAppointmentTypesQuery
    {
        [Required]
        public string Id { get; set; }

        public bool? Archived { get; set; }
    }
}
