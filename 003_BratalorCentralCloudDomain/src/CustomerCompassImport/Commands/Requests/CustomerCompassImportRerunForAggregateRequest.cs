/*
 * Passes the rerun's Force flag, false by default, and the customer's last-modified date to the
 * import aggregate.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportRerunForAggregateRequest
{
    public CustomerCompassImportRerunForAggregateRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }

    public DateTime CustomerLastModifiedDate { get; set; }
}
