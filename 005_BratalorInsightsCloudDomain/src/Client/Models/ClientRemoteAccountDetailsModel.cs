/*
 * Describes a remote account for a client: id, name, two product flags, ETag, creation date and
 * its remote-account link, all marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientRemoteAccountDetailsModel
    {
        /// <summary>
        /// Id, Name and ETag reject null, empty or whitespace-only strings, so a value of "  "
        /// fails validation.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }

        [Required]
        public bool ShowProfessionalProducts { get; set; }

        [Required]
        public bool HasProfessionalLicense { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string ETag { get; set; }

        [Required]
        public DateTime CreatedDate { get; set; }

        [Required]
        public AccountRemoteAccountModel RemoteAccount { get; set; }
    }

}
