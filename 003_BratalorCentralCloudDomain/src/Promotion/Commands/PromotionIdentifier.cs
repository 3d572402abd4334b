/*
 * Identifies a promotion aggregate by Id and an optional ETag, with constructors for an empty, an
 * Id-only and an Id-and-ETag identifier. The sealed Id override carries an Identifier attribute
 * with Promotions.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands
{
    public class PromotionIdentifier : AggregateIdentifier
    {
        public PromotionIdentifier()
        {
        }

        public PromotionIdentifier(string id)
        {
            Id = id;
        }

        public PromotionIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("Promotions")]
        public override sealed string Id { get; set; }
    }
}
