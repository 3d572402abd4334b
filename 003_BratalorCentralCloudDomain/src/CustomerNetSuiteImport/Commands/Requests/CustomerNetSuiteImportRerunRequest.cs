/*
 * Rerun request carrying a Force flag that is false unless set, an optional billing address in the
 * NetSuite customer address book shape, and a Currency string; none of them is validated here.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.Customer.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportRerunRequest : ICustomerNetSuiteImportRequest, IAggregateRequest
    {
        public CustomerNetSuiteImportRerunRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public CustomerAddressBookAddressBookAddressModel BillingAddress { get; set; }

        public string Currency { get; set; }
    }
}
