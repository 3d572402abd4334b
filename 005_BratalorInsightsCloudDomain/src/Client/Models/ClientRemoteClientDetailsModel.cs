/*
 * Identifies a client in another account by account id and client id, both non-blank, along with a
 * required person name.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientRemoteClientDetailsModel
    {
        [Required(AllowEmptyStrings = false)]
        public string AccountId { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }

        [Required]
        public PersonNameModel Name { get; set; }
    }
}
