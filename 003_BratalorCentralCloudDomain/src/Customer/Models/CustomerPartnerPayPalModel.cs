/*
 * PayPal details for a partner; the only field is a Required email.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerPartnerPayPalModel
    {
        [Required]
        public string Email { get; set; }
    }
}
