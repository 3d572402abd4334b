using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AdministratorCommand can carry.
    /// </summary>
    public interface IAdministratorRequest : IAggregateRequest
    {
    }
}
