/*
 * Identifies an import aggregate by Id, with an ETag set only through the two-argument
 * constructor. The Identifier attribute names the same collection as the aggregate's Id, and the
 * sealed override keeps subclasses from replacing Id.
 */
using ZettaVision.CloudCore.Domain;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands
{
    public class SubscriptionServiceCreditNetSuiteImportIdentifier : AggregateIdentifier
    {
        [Identifier("SubscriptionServiceCreditNetSuiteImports")]
        public override sealed string Id 
        { 
            get; 
            set; 
        } 
        public SubscriptionServiceCreditNetSuiteImportIdentifier()
        {
        }	
        public SubscriptionServiceCreditNetSuiteImportIdentifier(string id)
        {
            Id = id;
        }
        public SubscriptionServiceCreditNetSuiteImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }
    } 
}
