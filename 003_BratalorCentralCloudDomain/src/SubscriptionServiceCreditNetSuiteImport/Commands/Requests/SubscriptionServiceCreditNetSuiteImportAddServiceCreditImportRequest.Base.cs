/*
 * Holds the credit memo id that the aggregate checks as a required string and appends, with the
 * current UTC time, to ServiceCreditImports.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportAddServiceCreditImportRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        [Required]
        public string NetSuiteCreditMemoId { get; set; } = default;
    }
}
