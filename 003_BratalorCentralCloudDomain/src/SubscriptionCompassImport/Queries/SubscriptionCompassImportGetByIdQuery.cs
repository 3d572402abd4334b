/*
 * Query that names one subscription Compass import by Id within the SubscriptionCompassImports
 * collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    public class SubscriptionCompassImportGetByIdQuery
    {
        [Identifier(Collection: "SubscriptionCompassImports")]
        public string? Id { get; set; }
    }
}
