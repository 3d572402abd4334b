/*
 * Bundles a customer record with its partner details and its metadata.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerWithPartnerAndMetadataModel
    {
        public CustomerModel Customer { get; set; }
        public CustomerPartnerModel Partner { get; set; }
        public CustomerMetadataModel Metadata { get; set; }
    }
}
