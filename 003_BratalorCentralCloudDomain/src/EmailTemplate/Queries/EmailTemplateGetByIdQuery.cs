/*
 * Query naming a single email template by its id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

public class EmailTemplateGetByIdQuery
{
	[Identifier("EmailTemplates")]
	public string? Id { get; set; }
}
