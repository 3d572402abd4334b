/*
 * Storage-facing email template reads: by id, by id plus version, or as a page. The first two
 * return nullable models, so callers must check for null before use.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Infrastructure;

public interface IEmailTemplateReader
{
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default);
}
