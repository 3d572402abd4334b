/*
 * A request with no properties, belonging to the import request interface.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportProcessRequest : ICustomerNetSuiteImportRequest
    {
    }
}
