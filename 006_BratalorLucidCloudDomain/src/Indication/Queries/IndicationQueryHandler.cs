/*
 * Reads indications and, for list and id queries, replaces Name and Description with translations
 * for the requested language before returning them. Unpaged lists are built by asking the reader
 * for page after page. Summaries reuse the list path and cut each model down. The name lookup
 * returns untranslated data and is what the command handler's uniqueness check calls. Event
 * queries go to the shared event reader, and the detailed form adds account and administrator data
 * on top.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

/// <summary>
/// Reads indications, translated when a language is asked for, and their event history.
/// </summary>
public class IndicationQueryHandler : IIndicationQueryHandler
{
    private readonly IIndicationReader indicationReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

    public IndicationQueryHandler(IIndicationReader indicationReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler)
    {
        this.indicationReader = indicationReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
    }

    public async Task<PagedResult<IndicationModel>> HandleAsync(IndicationGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<IndicationModel> result;
        if (query.Paged)
        {
            result = await indicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The caller's query object is overwritten with each page and id batch, so after
                // the call its Ids and PageParameters hold the values of the last request.
                query.Ids = ids;
                query.PageParameters = p;
                return await indicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<IndicationModel> { ContinuationToken = null, Items = all };
        }

        // Runs after paging, so only the items actually returned are passed in for translation.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<IndicationSummaryModel>> HandleAsync(IndicationGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Going through the full list handler means summaries are paged or not, and translated,
        // just as full models are.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // A null Items list stays null instead of becoming empty, through the null-conditional
        // Select.
        return new PagedResult<IndicationSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new IndicationSummaryModel { Id = m.Id, Name = m.Name, Description = m.Description }).ToList()
        };
    }

    public async Task<IndicationModel> HandleAsync(IndicationGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await indicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // The single model is wrapped in an array so the list translation path can serve it.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<IndicationModel> HandleAsync(IndicationGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // Only Name is set on the built query, and the result is never translated, so the stored
        // name is what gets matched.
        var getAllQuery = new IndicationGetAllQuery { Name = query.Name };
        // GetSingleAsync receives a page-fetching delegate and the not-found message; the command
        // handler treats an ObjectNotFoundException from this call as the name being free.
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await indicationReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "Indication with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(IndicationGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The event reader gets a delegate that loads the indication by the query's Id, together
        // with the paging and order settings.
        return await aggregateEventReader.GetAllAsync(() => indicationReader.HandleAsync(new IndicationGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(IndicationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // The plain event page is read first; the account and administrator readers then add
        // details to it.
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Pairs each model with its two English text ids and a setter that writes the translation back
    /// into it; for indication 5 these are indications.5.name for Name and
    /// indications.5.description for Description.
    /// </summary>
    private Task TranslateAsync(IEnumerable<IndicationModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetIndicationNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetIndicationDescriptionId(m), t => m.Description = t)
            });
}
