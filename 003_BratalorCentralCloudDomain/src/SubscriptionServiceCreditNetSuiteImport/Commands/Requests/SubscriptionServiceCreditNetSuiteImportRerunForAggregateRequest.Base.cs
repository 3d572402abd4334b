/*
 * Rerun data the aggregate applies: the last modified date and the credit-note-only flag replace
 * the stored values, and Force also raises the force-run count.
 */
using System;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportRerunForAggregateRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        public bool Force { get; set; } = false;
        public DateTime SubscriptionLastModifiedDate { get; set; } = default;
        public bool RunOnlyCreditNoteImport { get; set; } = default;
    }
}
