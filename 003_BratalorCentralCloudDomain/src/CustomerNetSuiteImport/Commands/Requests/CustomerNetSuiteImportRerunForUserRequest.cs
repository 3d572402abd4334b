/*
 * Rerun request with a Force flag that is false unless set, and a Currency string; unlike the
 * other rerun request, it carries no billing address.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportRerunForUserRequest : ICustomerNetSuiteImportRequest, IAggregateRequest
    {
        public CustomerNetSuiteImportRerunForUserRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public string Currency { get; set; }
    }
}
