/*
 * Query that fetches one subscription insights import by its Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;

public class SubscriptionInsightsImportGetByIdQuery
{
    [Identifier("SubscriptionInsightsImports")]
    public string Id { get; set; }
}
