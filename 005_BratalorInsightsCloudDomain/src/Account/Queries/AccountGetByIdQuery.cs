/*
 * Request object with one Id, both marked Required and tagged with the Identifier value Accounts.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetByIdQuery
    {
        [Identifier("Accounts")]
        [Required]
        public string Id { get; set; }
    }
}
