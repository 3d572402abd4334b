/*
 * Carries the billing results recorded when processing completes: customer, subscription, invoice
 * id and invoice number, all required. The card summary is optional.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    /// <summary>
    /// The aggregate passes this to ProcessInfo and throws ObjectNotFoundException if processing
    /// never started.
    /// </summary>
    public class ShoppingCartProcessInfoCompletedRequest : IShoppingCartRequest, IAggregateRequest
    {
        [Required]
        public string CustomerId { get; set; }
        [Required]
        public string SubscriptionId { get; set; }
        [Required]
        public string InvoiceId { get; set; }
        [Required]
        public string InvoiceNumber { get; set; }
        public CreditCardSummaryModel CreditCardSummary { get; set; }
    }
}
