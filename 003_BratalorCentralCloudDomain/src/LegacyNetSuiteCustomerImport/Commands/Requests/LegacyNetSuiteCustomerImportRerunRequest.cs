/*
 * Payload to rerun an import; the constructor sets Force to false explicitly.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportRerunRequest : ILegacyNetSuiteCustomerImportRequest
    {
        public LegacyNetSuiteCustomerImportRerunRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }
    }
}
