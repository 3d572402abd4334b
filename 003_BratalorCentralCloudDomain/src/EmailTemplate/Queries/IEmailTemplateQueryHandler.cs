/*
 * Caller-facing email template lookups with the same three query types as the template reader,
 * declared in a different order. Overloads resolve by parameter type, so the order has no effect.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

public interface IEmailTemplateQueryHandler
{
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default);
}
