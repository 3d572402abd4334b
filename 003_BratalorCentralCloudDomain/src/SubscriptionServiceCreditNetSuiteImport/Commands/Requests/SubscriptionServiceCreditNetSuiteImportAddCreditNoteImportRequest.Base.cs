/*
 * Carries a credit note id and its customer payment input, which the aggregate copies into a new
 * CreditNoteImports entry stamped with the current UTC time.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportAddCreditNoteImportRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        [Required]
        public string CreditNoteId { get; set; } = default;
        [Required]
        public CreditNoteImportCustomerPaymentInputModel CreditNoteImportCustomerPaymentInput { get; set; } = default;
    }
}
