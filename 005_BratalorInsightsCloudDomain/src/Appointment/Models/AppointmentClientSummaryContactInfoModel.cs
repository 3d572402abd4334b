/*
 * Holds a client's contact details for appointment summaries; Email carries the Required attribute
 * and Phone does not.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentClientSummaryContactInfoModel
    {
        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }
    }
}
