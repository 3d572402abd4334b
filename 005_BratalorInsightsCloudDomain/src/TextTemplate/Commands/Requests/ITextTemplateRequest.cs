using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TextTemplateCommand can carry.
    /// </summary>
    public interface ITextTemplateRequest : IAggregateRequest
    {
    }
}
