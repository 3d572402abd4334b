/*
 * Wraps an email template request of type T with the template's identifier and an optional user
 * id, passing all three to the AggregateCommand base constructor.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands
{
  public class EmailTemplateCommand<T> : AggregateCommand<EmailTemplateIdentifier, T>
    where T : IEmailTemplateRequest
  {
    public EmailTemplateCommand(EmailTemplateIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
    {
    }
  }
}
