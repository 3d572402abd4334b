/*
 * Names one Pro import by its Id, which carries the Identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Queries
{
    public class SubscriptionProImportGetByIdQuery
    {
        [Identifier("SubscriptionProImports")]
        public string Id { get; set; }
    }
}
