/*
 * A reduced customer view with Id, Name and Email marked Required, plus optional phone and
 * company, but without CustomerModel's address or referral code.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerSummaryModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public PersonNameSummaryModel Name { get; set; }
        [Required]
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
    }
}
