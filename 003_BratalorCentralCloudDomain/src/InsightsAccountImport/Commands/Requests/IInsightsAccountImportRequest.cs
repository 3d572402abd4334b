using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a insights account import command can carry.
    /// </summary>
    public interface IInsightsAccountImportRequest : IAggregateRequest
    {
    }
}
