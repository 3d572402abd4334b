/*
 * Names one Insights account import by its Id, for a single lookup.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries
{
    public class InsightsAccountImportGetByIdQuery
    {
        [Identifier("InsightsAccountImports")]
        public string Id { get; set; }
    }
}
