using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer compass import command can carry.
    /// </summary>
    public interface ICustomerCompassImportRequest : IAggregateRequest
    {
    }
}
