/*
 * Input for creating an orchestration: Full defaults to false, and the subscription id list
 * defaults to empty rather than null.
 */
using System.Collections.Generic;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationCreateInputModel
    {
        public bool Full { get; set; } = false; 
        public IEnumerable<string>? SubscriptionIdsToImport { get; set; } = new List<string>(); 
    }
}
