/*
 * Holds a client's person name; [Required] makes validation reject the model when Name is null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentClientSummaryPersonInfoModel
    {
        [Required]
        public PersonNameModel Name { get; set; }
    }
}
