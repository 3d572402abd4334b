using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands
{
    /// <summary>
    /// Identifies the import of one Insights account; its id is the account id.
    /// </summary>
    public class InsightsAccountImportIdentifier : AggregateIdentifier
    {
        public InsightsAccountImportIdentifier() { }
        public InsightsAccountImportIdentifier(string id) { this.Id = id; }
        public InsightsAccountImportIdentifier(string id, string eTag) { this.Id = id; this.ETag = eTag; }

        [Identifier("InsightsAccountImports")]
        public sealed override string Id { get; set; }
    }
}
