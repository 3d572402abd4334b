/*
 * Identifier for text verifications: it only seals the inherited Id and tags it
 * "TextVerifications".
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands
{
    public class TextVerificationIdentifier : AggregateIdentifier
    {
        public TextVerificationIdentifier()
        {
        }
        
        [Identifier("TextVerifications")]
        public sealed override string Id { get; set; }
    }
}
