/*
 * Starts a new import; its SourceETag is copied onto the created aggregate.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportAddRequest: IAggregateRequest
    {
        public string SourceETag { get; set; }
    }
}
