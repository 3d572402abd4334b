/*
 * Gathers the inputs for creating a remote client: account id, email, distributor id, product
 * regions and the account summary. It adds flags for whether the user already exists, whether the
 * email is the account's customer email, and whether it is already in the account.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientRemoteCreateOptionsModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Email { get; set; }

        [Required]
        public string DistributorId { get; set; }

        /// <summary>
        /// This is the only member without Required, so validation accepts it as null.
        /// </summary>
        public IEnumerable<IdNameModel> ProductRegions { get; set; }

        [Required]
        public bool IsExistingUser { get; set; }

        [Required]
        public AccountSummaryModel Account { get; set; }
        
        [Required]
        public bool IsAccountCustomerEmail { get; set; }
        
        [Required]
        public bool EmailAlreadyExistInAccount { get; set; }
    }
}
