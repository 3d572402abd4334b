using System;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model used as input for <see cref="ScanCountOrchestrationModel"/>
    /// </summary>
    public class ScanCountOrchestrationInputModel
    {
        /// <summary>
        /// Gets or sets the last completely synced month in the format of yyyy-MM-01
        /// </summary>
        public DateTime LastCompletedMonth { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationInputModel"/> class.
        /// </summary>
        public ScanCountOrchestrationInputModel()
        {
        }
    }
}
