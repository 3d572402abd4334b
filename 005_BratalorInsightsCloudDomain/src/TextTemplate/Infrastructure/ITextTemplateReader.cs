/*
 * Infrastructure-level reader for text templates, overloaded on query type: a model by id, a model
 * by id and version, or a PagedResult of models. ITextTemplateQueryHandler declares the same three
 * lookups.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Queries;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Infrastructure
{
	public interface ITextTemplateReader
	{
		Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<TextTemplateModel>> HandleAsync(TextTemplateGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
