/*
 * Lists the payment plan status values. Active has value 0, so it is the value of an unset field.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models;

public enum PaymentPlanStatusEnum
{
    Active,
    PastDue,
    FailedPayment,
    Error,
    Completed,
    Canceled,
    Collections
}
