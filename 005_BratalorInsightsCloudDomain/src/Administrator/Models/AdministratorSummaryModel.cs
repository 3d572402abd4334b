/*
 * A trimmed administrator view holding only Id, linked UserId and Name, all marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Models
{
    public class AdministratorSummaryModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string UserId { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
