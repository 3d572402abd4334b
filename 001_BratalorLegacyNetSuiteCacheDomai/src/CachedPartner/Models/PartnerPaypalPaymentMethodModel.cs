/*
 * Holds a partner's PayPal account id for PayPal payouts.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models
{
    public class PartnerPaypalPaymentMethodModel
    {
        public string PaypalId { get; set; }
    }
}
