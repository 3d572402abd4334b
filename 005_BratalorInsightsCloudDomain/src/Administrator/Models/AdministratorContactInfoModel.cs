/*
 * Groups an administrator's person name and email; on create, Email is taken from the matched user
 * record.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Models
{
    public class AdministratorContactInfoModel
    {
        [Required]
        public PersonNameModel PersonName { get; set; }

        [Required]
        public string Email { get; set; }
    }
}
