/*
 * Holds a business profile model for the account; it carries no validation attribute, so it may be
 * null.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeBusinessProfileRequest : IAccountRequest
    {
        public AccountBusinessProfileModel BusinessProfile { get; set; }
    }
}
