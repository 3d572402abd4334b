/*
 * Summarises how a payment was made: the payment type, the masked card number, the card type and
 * an optional expiration month and year.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanPaymentMethodModel
    {
        public string PaymentType { get; set; }
        public string MaskedCardNumber { get; set; }
        public string CardType { get; set; }
        public int? ExpirationMonth { get; set; }
        public int? ExpirationYear { get; set; }
    }
}
