/*
 * Identifies a customer NetSuite import aggregate by Id, plus an ETag when an existing one is
 * loaded; the Identifier attribute tags Id with the name CustomerNetSuiteImports.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands
{
    public class CustomerNetSuiteImportIdentifier : AggregateIdentifier
    {
        public CustomerNetSuiteImportIdentifier()
        {
        }

        public CustomerNetSuiteImportIdentifier(string id)
        {
            Id = id;
        }

        public CustomerNetSuiteImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("CustomerNetSuiteImports")]
        public sealed override string Id { get; set; }
    }
}
