/*
 * Names the two referral sources a registration can record: Url and Customer.
 */
namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public enum RegistrationReferralSourceEnum
    {
        Url,
        Customer
    }
}
