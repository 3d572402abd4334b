/*
 * Describes a customer's medical credential. Name and CustomName are marked Required, while the
 * document number, issuer and issue date are optional.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerMetadataMedicalCredentialsModel
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public bool CustomName { get; set; }
        public string DocumentNumber { get; set; }
        public string IssuedBy { get; set; }
        public DateModel IssuedDate { get; set; }
    }
}
