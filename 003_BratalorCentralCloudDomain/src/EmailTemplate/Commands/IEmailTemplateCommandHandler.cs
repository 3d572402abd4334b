/*
 * Email template write operations, dispatched by the request type inside the generic command
 * wrapper. Add, change and archive-flag change return a nullable template, while the populate and
 * send requests return non-nullable result models.
 */
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;

public interface IEmailTemplateCommandHandler
{
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken = default);
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken = default);
	Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken = default);
	Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Changing the archived flag has its own request type, separate from the general change
	/// request above.
	/// </summary>
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default);
}
