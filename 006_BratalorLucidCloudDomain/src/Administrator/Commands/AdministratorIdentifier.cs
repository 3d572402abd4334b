/*
 * Identifies one administrator aggregate by ID, plus an ETag for changes. Its constructors cover
 * an empty identifier, an ID alone, and an ID with an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands
{
    public class AdministratorIdentifier : AggregateIdentifier
    {
        public AdministratorIdentifier() { }

        public AdministratorIdentifier(string id) { Id = id; }

        public AdministratorIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        // ID
        [Identifier("Administrators")]
        public override sealed string Id { get; set; }
    }
}
