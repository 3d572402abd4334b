/*
 * Pairs a customer record with its metadata; either part may be null.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerWithMetadataModel
    {
        public CustomerModel Customer { get; set; }
        public CustomerMetadataModel Metadata { get; set; }
    }
}
