/*
 * Query naming one email template by its id together with a specific version number.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

public class EmailTemplateGetByIdAndVersionQuery
{
	[Identifier("EmailTemplates")]
	public string? Id { get; set; }

	[Identifier("Versions")]
	public int Version { get; set; }
}
