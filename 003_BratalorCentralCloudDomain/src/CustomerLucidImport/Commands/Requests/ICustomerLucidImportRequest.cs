using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer lucid import command can carry.
    /// </summary>
    public interface ICustomerLucidImportRequest : IAggregateRequest
    {
    }
}
