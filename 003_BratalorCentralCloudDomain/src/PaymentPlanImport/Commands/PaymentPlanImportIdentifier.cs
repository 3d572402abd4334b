/*
 * Identifies one payment plan import by Id, optionally with an ETag, and tags the sealed Id
 * override with the same PaymentPlanImports attribute that the aggregate's Id carries.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands
{
    public class PaymentPlanImportIdentifier : AggregateIdentifier
    {
        public PaymentPlanImportIdentifier()
        {
            // Nothing
        }

        public PaymentPlanImportIdentifier(string id)
        {
            Id = id;
        }

        public PaymentPlanImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("PaymentPlanImports")]
        public sealed override string Id { get; set; }
    }
}
