/*
 * Carries contact info, person info and an optional image URL for changing a client. Both info
 * models are marked required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeRequest : IClientRequest
    {
        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        public string ImageUrl { get; set; }
    }
}
