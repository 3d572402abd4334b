/*
 * Breaks a renewal charge into subtotal, discount, tax, total and amount due; nothing here derives
 * Total from the other values.
 */
namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionRenewalModel
    {
        public decimal Subtotal { get; set; }

        public decimal Discount { get; set; }

        public decimal Tax { get; set; }

        public bool TaxesUncalculated { get; set; }

        public decimal Total { get; set; }

        public decimal AmountDue { get; set; }
    }
}
