/*
 * Remote client reference for a request: AccountId must be non-blank, while Id may be null or
 * empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientRemoteClientForRequestModel
    {
        [Required(AllowEmptyStrings = false)]
        public string AccountId { get; set; }

        public string Id { get; set; }
    }
}
