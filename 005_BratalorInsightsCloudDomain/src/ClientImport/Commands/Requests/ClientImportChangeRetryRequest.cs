/*
 * Retry flag to set; it is accepted only while the import is in Error.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportChangeRetryRequest: IAggregateRequest
    {
        public bool Retry { get; set; }
    }
}
