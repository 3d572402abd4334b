/*
 * Identifies one import aggregate by its id, with an optional ETag that only the two-argument
 * constructor sets.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands
{
    public class LegacyNetSuiteCustomerImportIdentifier : AggregateIdentifier
    {
        public LegacyNetSuiteCustomerImportIdentifier() { }

        public LegacyNetSuiteCustomerImportIdentifier(string id)
        {
            this.Id = id;
        }

        public LegacyNetSuiteCustomerImportIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Id carries the Identifier attribute with the collection name and is sealed, so derived
        /// types cannot override it again.
        /// </summary>
        [Identifier("LegacyNetSuiteCustomerImports")]
        public sealed override string Id { get; set; }
    }
}
