using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a email template command can carry.
    /// </summary>
    public interface IEmailTemplateRequest : IAggregateRequest
    {
    }
}
