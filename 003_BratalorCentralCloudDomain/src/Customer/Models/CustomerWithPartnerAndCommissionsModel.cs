/*
 * Bundles a customer record, its partner details and a sequence of commission entries.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerWithPartnerAndCommissionsModel
    {
        public CustomerModel Customer { get; set; }
        public CustomerPartnerModel Partner { get; set; }
        public IEnumerable<CustomerPartnerCommissionModel> Commissions { get; set; }
    }
}
