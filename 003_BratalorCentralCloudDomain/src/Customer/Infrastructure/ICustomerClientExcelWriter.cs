/*
 * Turns CustomerClientModel values into file content, returned whole as one byte array.
 */
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Infrastructure;

public interface ICustomerClientExcelWriter
{
    byte[] GetLucidFileAsBytes(IEnumerable<CustomerClientModel> clients);
}
