using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a EmailTemplateCommand can carry.
    /// </summary>
    public interface IEmailTemplateRequest : IAggregateRequest
    {
    }
}
