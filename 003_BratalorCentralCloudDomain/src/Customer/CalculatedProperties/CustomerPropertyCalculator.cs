/*
 * Sets derived fields on a customer model, here a referral code computed from the model's Id.
 */
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.CalculatedProperties;

public static class CustomerPropertyCalculator
{
    public static void AddProperties(CustomerModel model)
    {
        model.ReferralCode = CustomerReferralCodeCalculator.GetReferralCode(model.Id);
    }
}
