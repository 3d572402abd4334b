/*
 * Holds an AccountProReferredByModel for the account, with no validation attribute, so it may be
 * null.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeProReferredByRequest : IAccountRequest
    {
        public AccountProReferredByModel ProReferredBy { get; set; }
    }
}
