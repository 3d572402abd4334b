/*
 * Identifies one associate by Id and optional ETag. Create fills Id from the id generator; most
 * update handlers require the ETag. Id carries the Associates identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands
{
    public class AssociateIdentifier : AggregateIdentifier
    {
        public AssociateIdentifier():base()
        {

        }

        public AssociateIdentifier(string id):base()
        {
            Id = id;
        }

        public AssociateIdentifier(string id, string eTag):base()
        {
            Id = id;
            ETag = eTag;
        }

        [ZettaVision.CloudCore.Domain.Identifier("Associates")]
        public override sealed string Id { get; set;}
    }
}
