/*
 * Holds a partner's Propay account id for Propay payments.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models
{
    public class PartnerPropayPaymentMethodModel
    {
        public string PropayId { get; set; }
    }
}
