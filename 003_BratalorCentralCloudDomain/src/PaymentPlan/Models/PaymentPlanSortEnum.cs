/*
 * Lists the sort keys for payment plan lists, with LastModifiedDate (value 0) as the default.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models;

public enum PaymentPlanSortEnum
{
    LastModifiedDate,
    CreatedDate,
    NextBillingDate
}
