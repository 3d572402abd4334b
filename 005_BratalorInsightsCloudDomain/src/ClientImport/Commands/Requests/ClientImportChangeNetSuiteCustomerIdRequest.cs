/*
 * New customer id for an import; the aggregate rejects an empty value.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests
{
    public class ClientImportChangeNetSuiteCustomerIdRequest : IAggregateRequest
    {
        public string NetSuiteCustomerId { get; set; }
    }
}
