/*
 * Identifier for one option, carrying an Id and, in the three-argument form, an ETag. The Id
 * override is sealed and tagged with the option collection's Identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands
{
    public class VirtualItemDescriptionSectionOptionIdentifier : AggregateIdentifier
    {
        public VirtualItemDescriptionSectionOptionIdentifier() : base()
        {
        }

        public VirtualItemDescriptionSectionOptionIdentifier(string id) : base()
        {
            this.Id = id;
        }

        public VirtualItemDescriptionSectionOptionIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("VirtualItemDescriptionSectionOptions")]
        public override sealed string Id {  get; set; }
    }
}
