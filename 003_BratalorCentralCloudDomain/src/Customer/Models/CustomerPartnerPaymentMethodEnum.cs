/*
 * Names the two partner payment methods.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models;

public enum CustomerPartnerPaymentMethodEnum
{
    /// <summary>
    /// Ach is the zero value and therefore the default for an unset field.
    /// </summary>
    Ach,
    PayPal
}
