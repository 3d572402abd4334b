/*
 * Names one appointment setting by a required Id, tagged with the AccountAppointmentSettings
 * identifier.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    public class AccountAppointmentSettingGetByIdQuery
    {
        [Identifier("AccountAppointmentSettings")]
        [Required]
        public string Id { get; set; }
    }
}
