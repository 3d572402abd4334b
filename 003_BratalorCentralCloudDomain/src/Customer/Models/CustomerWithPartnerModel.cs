/*
 * Pairs a customer record with its partner details.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerWithPartnerModel
    {
        public CustomerModel Customer { get; set; }
        public CustomerPartnerModel Partner { get; set; }
    }
}
