using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// First and last name of a person.
    /// </summary>
    public class PersonNameSummaryModel
    {
        [Required]
        public string FirstName { get; set; }

        [Required]
        public string LastName { get; set; }
    }
}
