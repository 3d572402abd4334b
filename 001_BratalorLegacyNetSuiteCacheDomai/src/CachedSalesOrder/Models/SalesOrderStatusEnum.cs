/*
 * Sales order states numbered implicitly from 0 (PendingApproval) to 7 (Closed).
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;

public enum SalesOrderStatusEnum
{
    PendingApproval,
    PendingFulfillment,
    Cancelled,
    PartiallyFulfilled,
    PendingBillingPartFulfilled,
    PendingBilling,
    FullyBilled,
    Closed
}
