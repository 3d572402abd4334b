/*
 * Carries a balance that the aggregate, while Running, sets as the current balance and appends to
 * its balance history.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportUpdateServiceCreditBalanceRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        [Required]
        public decimal ServiceCreditBalance { get; set; } = default;
    }
}
