/*
 * Carries person info, contact info and an optional image URL for creating a client. Both info
 * models are required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        public string ImageUrl { get; set; }
    }
}
