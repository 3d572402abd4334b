/*
 * Holds a vendor's ACH bank details, with MaxLength limits of 300, 20 and 9 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class VendorAchPaymentMethodModel
{
    [MaxLength(300)]
    public string BankName { get; set; }

    [MaxLength(20)]
    public string BankAccountNumber { get; set; }

    [MaxLength(9)]
    public string BankRoutingNumber { get; set; }
}
