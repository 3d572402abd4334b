/*
 * Carries the customer details shown with an account: two ids, a structured name, contact fields,
 * company and a referral code, all settable without checks.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// The customer an account belongs to.
/// </summary>
public class AccountCustomerModel
{
    public string Id { get; set; }

    public string UserId { get; set; }

    public PersonNameModel Name { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }

    public string Company { get; set; }

    public string ReferralCode { get; set; }
}
