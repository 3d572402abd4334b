/*
 * Identifies a library request aggregate. Id is sealed and carries the "LibraryRequests"
 * identifier, and the overloads set just Id or Id together with an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Commands
{
    public class LibraryRequestIdentifier : AggregateIdentifier
    {
        public LibraryRequestIdentifier()
            : base()
        {
        }

        public LibraryRequestIdentifier(string id)
        {
            this.Id = id;
        }

        public LibraryRequestIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("LibraryRequests")]
        public sealed override string Id { get; set; }
    }
}
