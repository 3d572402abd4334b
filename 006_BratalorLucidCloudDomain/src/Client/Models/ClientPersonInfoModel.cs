/*
 * Groups a client's personal details: name, gender, pregnancy flag and date of birth. Each one is
 * marked required for annotation validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientPersonInfoModel
    {
        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public ClientGenderEnum Gender { get; set; }

        [Required]
        public bool Pregnant { get; set; }

        [Required]
        public DateModel DateOfBirth { get; set; }
    }
}
