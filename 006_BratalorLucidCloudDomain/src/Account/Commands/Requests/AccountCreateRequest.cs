/*
 * Carries the customer and license used to create an account; the handler rejects a null for
 * either before any other check.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public AccountCustomerModel Customer { get; set; }
        
        [Required]
        public AccountCreateLicenseRequest License { get; set; }
    }
}
