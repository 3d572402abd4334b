/*
 * Declares the read operations for text translations. The C# compiler picks each HandleAsync
 * overload from the type of query passed in.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

public interface ITextTranslationQueryHandler
{
	Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Both event queries return a page of the aggregate's events. The details variant returns
	/// AggregateEventWithDetailsModel instead of AggregateEventModel.
	/// </summary>
	Task<PagedResult<AggregateEventModel>> HandleAsync(TextTranslationGetAllEventsQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(TextTranslationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
}
