/*
 * Data the aggregate constructor reads to start a run: the customer id and the subscription
 * modification time.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportAddForAggregateRequest
{
    public string CustomerId { get; internal set; }

    public DateTime SubscriptionLastModifiedDate { get; set; }
}
