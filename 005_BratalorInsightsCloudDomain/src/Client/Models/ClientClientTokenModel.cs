/*
 * Carries one client token, which validation rejects when null, empty or whitespace-only.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientClientTokenModel
    {
        [Required(AllowEmptyStrings = false)]
        public string ClientToken { get; set; }
    }
}
