/*
 * Carries person info, a required ParentId and an optional image URL for creating a child client.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateChildRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public string ParentId { get; set; }

        public string ImageUrl { get; set; }
    }
}
