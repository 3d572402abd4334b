/*
 * Identifies a client-import aggregate by id and, optionally, an ETag. The sealed Id override adds
 * the ClientImports identifier attribute and stops subclasses from overriding Id again.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands
{
    public class ClientImportIdentifier : AggregateIdentifier
    {
        public ClientImportIdentifier()
        { }

        public ClientImportIdentifier(string id)
        {
            this.Id = id;
        }

        public ClientImportIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("ClientImports")]
        public sealed override string Id { get; set; }
    }
}
