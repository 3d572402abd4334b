/*
 * Describes one expense line of a vendor bill: GL account, class, department, amount and memo.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Models;

public class VendorBillExpenseModel
{
    public string GlAccountId { get; set; }

    public string ClassId { get; set; }

    public string DepartmentId { get; set; }

    public double Amount { get; set; }

    public string Memo { get; set; }
}
