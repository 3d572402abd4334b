/*
 * Carries the customer's last-modified date into a newly created import aggregate.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportAddForAggregateRequest
{
    public DateTime CustomerLastModifiedDate { get; set; }
}
