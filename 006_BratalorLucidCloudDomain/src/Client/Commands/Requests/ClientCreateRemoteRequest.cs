/*
 * Carries what is needed to create a client with remote access: person and contact info, an
 * optional image URL, scan preferences, a password, and a flag for whether the user already
 * exists.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateRemoteRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        public string ImageUrl { get; set; }

        [Required]
        public ScanPreferencesModel ScanPreferences { get; set; }

        [Required]
        public string Password { get; set; }

        [Required]
        public bool IsExistingUser { get; set; }
    }
}
