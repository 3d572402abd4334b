/*
 * Carries the master client id; a null or empty value clears it on the account.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeMasterClientIdRequest : IAccountRequest, IAggregateRequest
    {
        public string MasterClientId { get; set; }
    }
}
