/*
 * Records a completed registration process with a required subscription id plus an optional
 * invoice id, invoice number and card summary.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoCompletedRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string SubscriptionId { get; set; }
        public string InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public CreditCardSummaryModel CreditCardSummary { get; set; }
    }
}
