/*
 * Form data for requesting a new library item. Each public property with a non-null value becomes
 * an email placeholder under its own name, and the ints always do.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Models
{
    public class LibraryRequestItemModel : ILibraryRequestModel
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
        public string ItemName { get; set; }

        public int MinimumAge { get; set; }

        public int MaximumAge { get; set; }

        [Required]
        public string Gender { get; set; }

        /// <summary>
        /// An empty or null value makes the handler ignore every dosage number below.
        /// </summary>
        public string Dosage { get; set; }

        public int AmountFraction { get; set; }

        public int MinimumAmountFraction { get; set; }

        public int MaximumAmountFraction { get; set; }

        /// <summary>
        /// These defaults of 1 make an unset amount, bound, interval or frequency print as 1, while
        /// the fraction fields default to 0.
        /// </summary>
        public int Amount { get; set; } = 1;

        public int MinimumAmount { get; set; } = 1;

        public int MaximumAmount { get; set; } = 1;

        public int Interval { get; set; } = 1;

        public bool IsFractional { get; set; }

        public int TimesPerDay { get; set; } = 1;

        public bool? IsCommunityItem { get; set; }

        public string AttachmentName { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// Required rejects null here, though the email builder still maps null to "No option
        /// selected.".
        /// </summary>
        [Required]
        public bool? LinkToPhysicalSample { get; set; }

        public string ImageUrl { get; set; }
    }
}
