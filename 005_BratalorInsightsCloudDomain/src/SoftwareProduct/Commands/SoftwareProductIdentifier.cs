/*
 * Identifies a software product aggregate by Id and, for changes, by ETag; the constructors set
 * neither, only the Id, or both.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands
{
    public class SoftwareProductIdentifier : AggregateIdentifier
    {
        public SoftwareProductIdentifier()
        {
        }

        public SoftwareProductIdentifier(string id)
        {
            this.Id = id;
        }

        public SoftwareProductIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("SoftwareProducts")]
        public override sealed string Id { get; set; }
    }
}
