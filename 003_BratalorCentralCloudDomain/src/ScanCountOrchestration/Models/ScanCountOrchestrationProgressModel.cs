using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for <see cref="ScanCountOrchestrationModel.Progress"/>
    /// </summary>
    public class ScanCountOrchestrationProgressModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationProgressModel"/> class.
        /// </summary>
        public ScanCountOrchestrationProgressModel()
        {
            // Both product lines always start with a zeroed progress object, so callers can add to
            // Compass or Pro without a null check.
            Compass = new ScanCountOrchestrationSystemProgressModel();
            Pro = new ScanCountOrchestrationSystemProgressModel();
        }

        /// <summary>
        /// Gets or sets the Compass progress
        /// </summary>
        [Required]
        public ScanCountOrchestrationSystemProgressModel Compass { get; set; }

        /// <summary>
        /// Gets or sets the Pro progress
        /// </summary>
        [Required]
        public ScanCountOrchestrationSystemProgressModel Pro { get; set; }
    }
}
