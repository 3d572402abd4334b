/*
 * Restarts an import; its SourceETag replaces the one stored before.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportStartUpdateRequest: IAggregateRequest
    {
        public string SourceETag { get; set; }
    }
}
