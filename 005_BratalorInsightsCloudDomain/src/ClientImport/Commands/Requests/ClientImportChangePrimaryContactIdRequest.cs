/*
 * New primary contact id for an import; it is stored without any validation.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportChangePrimaryContactIdRequest : IAggregateRequest
    {
        public string PrimaryContactId { get; set; }
    }
}
