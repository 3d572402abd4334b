/*
 * Rerun command payload; Force defaults to false, and true skips the handler's lock check.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportRerunRequest : ICustomerCompassImportRequest
{
    public CustomerCompassImportRerunRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }
}
