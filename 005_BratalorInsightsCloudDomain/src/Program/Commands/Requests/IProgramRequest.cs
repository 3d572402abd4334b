using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a ProgramCommand can carry.
    /// </summary>
    public interface IProgramRequest : IAggregateRequest
    {
    }
}
