using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for <see cref="ScanCountOrchestrationProgressModel.Compass"/>
    /// and <see cref="ScanCountOrchestrationProgressModel.Pro"/>
    /// </summary>
    public class ScanCountOrchestrationSystemProgressModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationSystemProgressModel"/> class.
        /// </summary>
        public ScanCountOrchestrationSystemProgressModel()
        {
            // All three counters start at zero, so a new run reports no progress for either
            // product line until counts are added.
            CompletedClinics = 0;
            CompletedClinicMonths = 0;
            CompletedMonths = 0;
        }

        /// <summary>
        /// Gets the completed clinics
        /// </summary>
        [Required]
        public int CompletedClinics { get; set; }

        /// <summary>
        /// Gets the completed clinic months
        /// </summary>
        [Required]
        public int CompletedClinicMonths { get; set; }

        /// <summary>
        /// Gets the completed months
        /// </summary>
        [Required]
        public int CompletedMonths { get; set; }
    }
}
