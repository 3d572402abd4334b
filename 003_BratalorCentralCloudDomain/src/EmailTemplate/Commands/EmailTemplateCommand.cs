/*
 * Wraps one email template request together with the identifier of the template it targets and an
 * optional user id. The constraint admits only IEmailTemplateRequest types.
 */
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands
{
    public class EmailTemplateCommand<T> : AggregateCommand<EmailTemplateIdentifier, T> where T : IEmailTemplateRequest
    {
        public EmailTemplateCommand(EmailTemplateIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
