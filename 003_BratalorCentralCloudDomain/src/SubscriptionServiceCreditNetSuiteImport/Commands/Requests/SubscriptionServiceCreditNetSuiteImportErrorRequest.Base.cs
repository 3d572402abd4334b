/*
 * Carries the error that moves a Running import to Error; the aggregate wraps it in an
 * ErrorValueObject and throws ArgumentNullException if it is null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportErrorRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        [Required]
        public ErrorModel Error { get; set; } = default;
    }
}
