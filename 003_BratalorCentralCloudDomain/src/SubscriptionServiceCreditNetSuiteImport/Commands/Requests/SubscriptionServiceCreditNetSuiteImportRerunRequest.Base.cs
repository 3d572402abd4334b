/*
 * Rerun options without a subscription date; both flags default to false, so a plain rerun is
 * neither forced nor limited to credit notes.
 */
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportRerunRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest 
    {
        public bool Force { get; set; } = false;
        public bool RunOnlyCreditNoteImport { get; set; } = false;
    }
}
