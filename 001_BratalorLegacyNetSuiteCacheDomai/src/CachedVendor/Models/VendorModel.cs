/*
 * Stores a cached vendor aggregate: names, subsidiary, commission and person flags, contact info,
 * tax and payment-method sub-models, and an account number. IsPerson sits beside both CompanyName
 * and PersonName, and nothing in the class clears one when the other is set.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorModel : IAggregateModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string DisplayName { get; set; }

    /// <summary>
    /// Not nullable, so an unset value is the enum's zero member.
    /// </summary>
    public SubsidiaryEnum Subsidiary { get; set; }

    public bool IsEligibleForCommission { get; set; }

    public string UserId { get; set; }

    public bool IsPerson { get; set; }

    public string CompanyName { get; set; }

    public VendorPersonNameModel PersonName { get; set; }

    public VendorContactInfoModel ContactInfo { get; set; }

    public bool IsInactive { get; set; }

    public VendorTaxModel Tax { get; set; }

    public VendorPaymentMethodModel PaymentMethod { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string AccountNumber { get; set; }
}
