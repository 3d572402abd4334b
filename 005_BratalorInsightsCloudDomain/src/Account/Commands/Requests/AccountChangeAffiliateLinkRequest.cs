/*
 * Holds an affiliate link for the account; the value carries no validation attribute.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeAffiliateLinkRequest : IAccountRequest
    {
        public string AffiliateLink { get; set; }
    }
}
