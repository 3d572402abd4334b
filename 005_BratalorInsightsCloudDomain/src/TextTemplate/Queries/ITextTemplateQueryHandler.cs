/*
 * Query contract for text templates with the same three lookups as ITextTemplateReader; the
 * declaration order differs but has no effect because the query type alone selects the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Queries
{
	public interface ITextTemplateQueryHandler
	{
		Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

		Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<TextTemplateModel>> HandleAsync(TextTemplateGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
