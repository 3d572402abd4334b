/*
 * Progress of a sync run: the date it ran and a list of change-count models recorded for it.
 */
using System;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models
{
    public class DistributorProductSyncOrchestrationProgressModel
    {
        public  DateTime  RunDate { get; set; }

        /// <summary>
        /// Null until assigned, since no constructor creates the list.
        /// </summary>
        public  List<DistributorProductSyncOrchestrationChangeModel>  Changes { get; set; }
        
    }
}
