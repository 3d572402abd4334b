/*
 * Holds a client's contact details; only email is marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientContactInfoModel
    {
        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }
    }
}
