/*
 * Identifies an agreement aggregate by id and, optionally, an ETag, with constructors for the
 * empty, id-only and id-plus-ETag forms.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands
{
    public class AgreementIdentifier : AggregateIdentifier
    {
        public AgreementIdentifier()
        {
        }
        public AgreementIdentifier(string id)
        {
            this.Id = id;
        }

        public AgreementIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Sealed override, so derived identifiers cannot redefine the id.
        /// </summary>
        [Identifier("Agreements")]
        public sealed override string Id { get; set; }
    }
}
