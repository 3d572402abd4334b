/*
 * The add request holds an optional billing address in NetSuite form and a currency code; the
 * currency is used only when a NetSuite customer is created.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.NetSuite2.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportAddRequest : ICustomerNetSuiteImportRequest
    {
        public CustomerAddressBookAddressBookAddressModel BillingAddress { get; set; }
        public string Currency { get; set; }
    }
}
