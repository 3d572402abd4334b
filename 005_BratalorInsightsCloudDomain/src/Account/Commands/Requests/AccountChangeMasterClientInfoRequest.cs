/*
 * Carries a master client info model for the account; the Required attribute makes validation
 * reject a request that omits it.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeMasterClientInfoRequest : IAccountRequest
    {
        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }
    }
}
