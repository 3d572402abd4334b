using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer pro import command can carry.
    /// </summary>
    public interface ICustomerProImportRequest : IAggregateRequest
    {
    }
}
