using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountEmailCommand can carry.
    /// </summary>
    public interface IAccountEmailRequest : IAggregateRequest
    {
    }
}
