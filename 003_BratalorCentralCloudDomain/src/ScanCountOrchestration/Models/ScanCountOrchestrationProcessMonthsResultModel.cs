using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for <see cref="ScanCountOrchestrationProgressModel.Compass"/>
    /// and <see cref="ScanCountOrchestrationProgressModel.Pro"/>
    /// </summary>
    public class ScanCountOrchestrationProcessMonthsResultModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationProcessMonthsResultModel"/> class.
        /// </summary>
        public ScanCountOrchestrationProcessMonthsResultModel()
        {
            // A new result means no further clinic is pending and no months are done, so a loop
            // driven by HasMore stops unless a step sets it.
            HasMore = false;
            CompletedMonths = 0;
        }

        /// <summary>
        /// Gets or sets the system id
        /// </summary>
        [Required]
        public string SystemId { get; set; }

        /// <summary>
        /// Gets or sets whether there is another distinct clinic to process
        /// </summary>
        [Required]
        public bool HasMore { get; set; }

        /// <summary>
        /// Gets the completed months
        /// </summary>
        [Required]
        public int CompletedMonths { get; set; }
    }
}
