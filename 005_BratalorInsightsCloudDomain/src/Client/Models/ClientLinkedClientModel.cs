/*
 * Links a client id to an account summary, and validation rejects a blank id or a null account.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientLinkedClientModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }

        [Required]
        public AccountSummaryModel Account { get; set; }
    }
}
