/*
 * Identifies a description-section option by Id and an optional ETag. The reorder step loads
 * options by Id alone, while the change command requires a non-empty ETag.
 */
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands
{
    public class DistributorProductDescriptionSectionOptionIdentifier : AggregateIdentifier
    {
        public DistributorProductDescriptionSectionOptionIdentifier() : base()
        {
        }

        public DistributorProductDescriptionSectionOptionIdentifier(string id)
        {
            Id = id;
        }

        public DistributorProductDescriptionSectionOptionIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }
        /// <summary>
        /// Sealed, so subclasses cannot replace the Id or its identifier attribute.
        /// </summary>
        [Identifier("DistributorProductDescriptionSectionOptions")]
        public override sealed string Id { get; set; }
    }
}
