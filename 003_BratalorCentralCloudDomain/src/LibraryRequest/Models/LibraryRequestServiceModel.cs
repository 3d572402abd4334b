/*
 * Form data for requesting a new library service. Unlike the item model, Gender is optional. Every
 * non-null public property is turned into an email placeholder of the same name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Models
{
    public class LibraryRequestServiceModel : ILibraryRequestModel
    {
        [Required]
        public string Accountname { get; set; }

        [Required]
        public string FirstName { get; set; }

        [Required]
        public string LastName { get; set; }

        [Required]
        public string Email { get; set; }

        [Required]
        public string PhoneNumber { get; set; }

        [Required]
        public string ServiceName { get; set; }

        public int MinimumAge { get; set; }

        public int MaximumAge { get; set; }

        public string Gender { get; set; }

        [Required]
        public string Description { get; set; }
    }
}
