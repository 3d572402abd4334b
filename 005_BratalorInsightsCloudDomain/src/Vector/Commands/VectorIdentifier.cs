/*
 * Names one vector by its Id, which the handler sets to "item1..item2", and can also carry an
 * ETag; the parameterless constructor lets Id be filled in later.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands
{
    public class VectorIdentifier : AggregateIdentifier
    {
        [Identifier("Vectors")]
        public sealed override string Id { get; set; }

        public VectorIdentifier()
        {
        }

        public VectorIdentifier(string id)
        {
            this.Id = id;
        }

        public VectorIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }
    }
}
