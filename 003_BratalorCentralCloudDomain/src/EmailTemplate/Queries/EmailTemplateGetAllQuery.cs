/*
 * Query for listing email templates a page at a time, optionally filtered by archived state and by
 * blob modification time.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

[Identifier("EmailTemplates")]
public class EmailTemplateGetAllQuery
{
	public PageParametersModel? PageParameters { get; set; }

	public bool? Archived { get; set; }

	public DateTime? BlobModifiedOnOrAfter { get; set; }
}
