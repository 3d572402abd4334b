using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for <see cref="ScanCountOrchestrationProgressModel.Compass"/>
    /// and <see cref="ScanCountOrchestrationProgressModel.Pro"/>
    /// </summary>
    public class ScanCountOrchestrationProcessClinicsResultModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationProcessClinicsResultModel"/> class.
        /// </summary>
        public ScanCountOrchestrationProcessClinicsResultModel()
        {
            // Both counters start at zero, so a result that never processed a clinic reports no
            // work instead of failing validation.
            CompletedClinics = 0;
            CompletedClinicMonths = 0;
        }

        /// <summary>
        /// Gets or sets the system id
        /// </summary>
        [Required]
        public string SystemId { get; set; }

        /// <summary>
        /// Gets or sets the continuation token to all clinics
        /// </summary>
        public string? ContinuationToken { get; set; }

        /// <summary>
        /// Gets or sets a list of ids for the clinics that were not completed
        /// </summary>
        public IEnumerable<string>? UnfinishedClinicIds { get; set; }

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
    }
}
