using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Models
{
    /// <summary>
    /// Orchestration history item model.
    /// </summary>
    public class OrchestrationHistoryItemModel
    {
        /// <summary>
        /// Gets or sets the event type.
        /// </summary>
        [Required]
        public string EventType { get; set; }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        [Required]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the schedules time.
        /// </summary>
        public DateTime? ScheduledTime { get; set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        public TimeSpan? Duration { get; set; }

        /// <summary>
        /// Gets or sets the function name.
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// Gets or sets the orchestration status.
        /// </summary>
        public string OrchestrationStatus { get; set; }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        public string Details { get; set; }
    }
}
