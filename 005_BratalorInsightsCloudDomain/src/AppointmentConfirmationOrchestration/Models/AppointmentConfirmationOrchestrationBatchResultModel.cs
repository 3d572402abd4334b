/*
 * Reports a batch result as a single Total count, which the constructor sets to zero and which is
 * marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models
{
    public class AppointmentConfirmationOrchestrationBatchResultModel
    {
        public AppointmentConfirmationOrchestrationBatchResultModel()
        {
            Total = 0;
        }

        [Required]
        public int Total { get; set; }
    }
}
