using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Models
{
    /// <summary>
    /// Orchestration model.
    /// </summary>
    public abstract class OrchestrationModel : IAggregateModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the ETag.
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// Gets or sets the aggregate info.
        /// </summary>
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [Required]
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [Required]
        public OrchestrationStatusEnum Status { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the history.
        /// </summary>
        public IEnumerable<OrchestrationHistoryItemModel> History { get; set; }
    }
}
