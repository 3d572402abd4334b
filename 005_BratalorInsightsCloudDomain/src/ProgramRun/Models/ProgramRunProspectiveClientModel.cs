/*
 * Holds the name and email of a prospective client on a program run, both required for validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunProspectiveClientModel
    {
        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public string Email { get; set; }
    }
}
