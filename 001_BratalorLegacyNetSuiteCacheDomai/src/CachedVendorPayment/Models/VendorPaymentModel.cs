/*
 * Stores a cached vendor payment aggregate: transaction number, payee reference, subsidiary and
 * the list of apply entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Models;

public class VendorPaymentModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string TransactionNumber { get; set; }

    public ClassReferenceModel Payee { get; set; }

    /// <summary>
    /// Not nullable, so an unset value is the enum's zero member.
    /// </summary>
    public SubsidiaryEnum Subsidiary { get; set; }

    public IEnumerable<VendorPaymentApplyModel> ApplyList { get; set; }
}
