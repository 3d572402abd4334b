/*
 * Carries new person info for a child client plus an optional image given as a URL string.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeChildRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        public string ImageUrl { get; set; }
    }
}
