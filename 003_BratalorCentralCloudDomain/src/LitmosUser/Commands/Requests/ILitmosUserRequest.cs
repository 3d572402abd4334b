using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a litmos user command can carry.
    /// </summary>
    public interface ILitmosUserRequest : IAggregateRequest
    {
    }
}
