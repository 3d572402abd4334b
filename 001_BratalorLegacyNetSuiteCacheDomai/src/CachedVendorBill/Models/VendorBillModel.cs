/*
 * Stores a cached vendor bill aggregate: vendor id, approval status, a free-text status, an
 * optional amount, memo, reference number, payable account and expense lines.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Models;

public class VendorBillModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string VendorId { get; set; }

    public ApprovalStatusEnum? ApprovalStatus { get; set; }

    /// <summary>
    /// A plain string, separate from the enum-typed ApprovalStatus above.
    /// </summary>
    public string Status { get; set; }

    /// <summary>
    /// Nullable, and the class does not derive it from ExpenseItems.
    /// </summary>
    public double? Amount { get; set; }

    public string Memo { get; set; }

    public string ReferenceNumber { get; set; }

    public string PayableAccountId { get; set; }

    public IEnumerable<VendorBillExpenseModel> ExpenseItems { get; set; }
}
