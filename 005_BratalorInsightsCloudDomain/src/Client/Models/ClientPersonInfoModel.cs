/*
 * Person details for a client: name and date of birth fail validation when null, and gender is an
 * enum value.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientPersonInfoModel
    {
        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public ClientGenderEnum Gender { get; set; }

        [Required]
        public DateModel DateOfBirth { get; set; }
    }
}
