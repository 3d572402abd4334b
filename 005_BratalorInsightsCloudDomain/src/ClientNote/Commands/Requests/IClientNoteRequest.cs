using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ClientNoteCommand can carry.
    /// </summary>
    public interface IClientNoteRequest : IAggregateRequest
    {
    }
}
