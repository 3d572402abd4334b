/*
 * Query contract for text translations: the reader's by-id and paged lookups plus two event
 * queries whose result types come from ZettaVision.CloudCore.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
{
	public interface ITextTranslationQueryHandler
	{
		Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<AggregateEventModel>> HandleAsync(TextTranslationGetAllEventsQuery query, CancellationToken cancellationToken = default);

		/// <summary>
		/// Pages events like the overload above, but each item is an
		/// AggregateEventWithDetailsModel, so the caller picks the item type by which query it
		/// builds.
		/// </summary>
		Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(TextTranslationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
	}
}
