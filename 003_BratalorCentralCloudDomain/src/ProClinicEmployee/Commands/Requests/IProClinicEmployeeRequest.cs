using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a pro clinic employee command can carry.
    /// </summary>
    public interface IProClinicEmployeeRequest : IAggregateRequest
    {
    }
}
