using System;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Queries
{
    /// <summary>
    /// Orchestration sequential get all query.
    /// </summary>
    public class OrchestrationSequentialGetAllQuery
    {
        /// <summary>
        /// Gets or sets the page parameters.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Gets or sets the enumerable of statuses.
        /// </summary>
        public IEnumerable<OrchestrationStatusEnum> Statuses { get; set; }

        /// <summary>
        /// Gets or sets the created after.
        /// </summary>
        public DateTime? CreatedAfter { get; set; }

        /// <summary>
        /// Gets or sets the created before.
        /// </summary>
        public DateTime? CreatedBefore { get; set; }
    }
}
