/*
 * Infrastructure-level reader for text translations with a lookup by id and a paged listing; the
 * event queries appear only on ITextTranslationQueryHandler, not here.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Infrastructure
{
	public interface ITextTranslationReader
	{
		Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
