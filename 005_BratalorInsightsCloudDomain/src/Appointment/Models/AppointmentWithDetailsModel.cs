/*
 * Joins an AppointmentModel with summaries of its account and client, the appointment type
 * setting, the associate, and the creator's person name.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentWithDetailsModel
    {
        /// <summary>
        /// None of these properties is marked [Required], so validation accepts null for each of
        /// them.
        /// </summary>
        public AppointmentModel Appointment { get; set; }

        public AccountSummaryModel Account { get; set; }

        public AppointmentClientSummaryModel Client { get; set; }

        public AccountAppointmentSettingAppointmentTypeModel Type { get; set; }

        public AssociateModel Associate { get; set; }

        public PersonNameModel CreatedByPersonName { get; set; }
    }
}
