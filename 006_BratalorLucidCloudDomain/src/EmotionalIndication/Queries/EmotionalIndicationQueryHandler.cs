/*
 * Answers the emotional indication queries by reading through the indication reader and then
 * running the loaded models through TranslateAsync. The list query returns one page or gathers all
 * pages. The summary query and the events-with-details query build on the list and events
 * handlers. The by-name lookup reads the list without translating. Event history comes from the
 * event reader, which is given a loader for the indication, and user details are added through the
 * account and administrator readers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

/// <summary>
/// Reads emotional indications, translated when a language is asked for, and their event history.
/// </summary>
public class EmotionalIndicationQueryHandler : IEmotionalIndicationQueryHandler
{
    private readonly IEmotionalIndicationReader emotionalIndicationReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

    public EmotionalIndicationQueryHandler(IEmotionalIndicationReader emotionalIndicationReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler)
    {
        this.emotionalIndicationReader = emotionalIndicationReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
    }

    /// <summary>
    /// No filter is required here, unlike in the by-id and by-name queries.
    /// </summary>
    public async Task<PagedResult<EmotionalIndicationModel>> HandleAsync(EmotionalIndicationGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<EmotionalIndicationModel> result;
        // Paged mode returns the reader's page unchanged, continuation token included.
        if (query.Paged)
        {
            result = await emotionalIndicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // Each call rewrites the caller's query with the ids and page parameters the
                // iterator passes in, so the query is changed once this method returns.
                query.Ids = ids;
                query.PageParameters = p;
                return await emotionalIndicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<EmotionalIndicationModel> { ContinuationToken = null, Items = all };
        }

        // Translation waits until every page is in, then runs over the combined list.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<EmotionalIndicationSummaryModel>> HandleAsync(EmotionalIndicationGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // The summaries come from translated models and keep the list's continuation token; a null
        // item list maps to null.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return new PagedResult<EmotionalIndicationSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new EmotionalIndicationSummaryModel { Id = m.Id, Name = m.Name, Description = m.Description }).ToList()
        };
    }

    public async Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // A null or empty id is rejected before the reader is called.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await emotionalIndicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // Wrapping the model in an array lets it share the list's translation path.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // Only the name filter is set. Language stays null and no translation is applied, so the
        // returned texts are as stored.
        var getAllQuery = new EmotionalIndicationGetAllQuery { Name = query.Name };
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await emotionalIndicationReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "EmotionalIndication with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(EmotionalIndicationGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The by-id read is handed over as a delegate, together with the query, its order flag and
        // its page parameters.
        return await aggregateEventReader.GetAllAsync(() => emotionalIndicationReader.HandleAsync(new EmotionalIndicationGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(EmotionalIndicationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Works only on the single page of events read above.
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Each indication yields two pairs of text id and setter, one for Name and one for
    /// Description. The setters write straight onto the model passed in.
    /// </summary>
    private Task TranslateAsync(IEnumerable<EmotionalIndicationModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetEmotionalIndicationNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetEmotionalIndicationDescriptionId(m), t => m.Description = t)
            });
}
