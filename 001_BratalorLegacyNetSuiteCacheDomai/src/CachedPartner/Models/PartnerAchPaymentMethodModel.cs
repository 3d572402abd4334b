/*
 * Holds a partner's ACH bank details, with MaxLength limits of 300, 20 and 9 characters on the
 * name, account number and routing number.
 */
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models;

public class PartnerAchPaymentMethodModel
{
    [MaxLength(300)]
    public string BankName { get; set; }

    [MaxLength(20)]
    public string BankAccountNumber { get; set; }

    [MaxLength(9)]
    public string BankRoutingNumber { get; set; }
}
