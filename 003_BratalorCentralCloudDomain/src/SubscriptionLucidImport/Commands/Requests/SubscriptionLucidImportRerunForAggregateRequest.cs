/*
 * Data the aggregate's rerun handler reads; Force defaults to false and, when true, also raises
 * the force-run count.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportRerunForAggregateRequest
{
    public SubscriptionLucidImportRerunForAggregateRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }

    public DateTime SubscriptionLastModifiedDate { get; set; }

    public string CustomerId { get; set; } = default!;
}
