/*
 * Bank details referenced by CustomerPartnerModel.Ach; the bank name, account number and routing
 * number are all marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerPartnerAchModel
    {
        [Required]
        public string BankName { get; set; }
        [Required]
        public string AccountNumber { get; set; }
        [Required]
        public string RoutingNumber { get; set; }
    }
}
