/*
 * Turns a FileStreamModel into a sequence of CustomerClientExcelRowModel rows, synchronously.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Infrastructure;

public interface ICustomerClientExcelReader
{
    IEnumerable<CustomerClientExcelRowModel> GetClientsWithLucidFile(FileStreamModel fileStream);
}
