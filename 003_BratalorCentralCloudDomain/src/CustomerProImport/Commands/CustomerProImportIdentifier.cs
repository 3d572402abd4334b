/*
 * Identifies an import record by its Id and an optional ETag. The attribute tags Id with
 * "CustomerProImports". The two-argument constructor is the one ProcessAsync uses to reload a
 * saved version.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands
{
    public class CustomerProImportIdentifier : AggregateIdentifier
    {
        public CustomerProImportIdentifier()
        {
        }

        public CustomerProImportIdentifier(string id)
        {
            Id = id;
        }

        public CustomerProImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("CustomerProImports")]
        public sealed override string Id { get; set; } = null!;
    }
}
