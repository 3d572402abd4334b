/*
 * Tracks progress as a single Total count, which starts at zero in the constructor and is marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models
{
    public class AppointmentConfirmationOrchestrationProgressModel
    {
        public AppointmentConfirmationOrchestrationProgressModel()
        {
            Total = 0;
        }

        [Required]
        public int Total { get; set; }
    }
}
