using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer net suite import command can carry.
    /// </summary>
    public interface ICustomerNetSuiteImportRequest : IAggregateRequest
    {
    }
}
