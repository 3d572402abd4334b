/*
 * Lists the account calendar ids one sync batch should process; the handler still treats a null or
 * empty list as nothing to do.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands.Requests
{
    public class AccountCalendarSyncOrchestrationProcessBatchRequest : IAccountCalendarSyncOrchestrationRequest, IAggregateRequest
    {
        [Required]
        public IEnumerable<string> AccountCalendarSyncIds { get; set; }
    }
}
