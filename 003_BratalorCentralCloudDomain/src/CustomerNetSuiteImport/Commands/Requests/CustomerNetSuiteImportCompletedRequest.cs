/*
 * An empty request, applied to the import aggregate when processing finishes without an exception.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportCompletedRequest : IRegistrationRequest
    {
    }
}
