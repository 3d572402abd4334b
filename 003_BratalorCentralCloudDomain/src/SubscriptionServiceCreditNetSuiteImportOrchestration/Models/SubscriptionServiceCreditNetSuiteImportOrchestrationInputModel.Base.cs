/*
 * Orchestration input: the subscription id list defaults to empty, and CheckOnOrAfter stays null
 * unless a date is given.
 */
using System;
using System.Collections.Generic;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationInputModel
    {
        public IEnumerable<string>? SubscriptionIdsToImport { get; set; } = new List<string>(); 
        public DateTime? CheckOnOrAfter { get; set; } = default; 
    }
}
