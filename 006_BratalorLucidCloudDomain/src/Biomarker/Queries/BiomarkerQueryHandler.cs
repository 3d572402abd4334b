/*
 * Answers biomarker read queries on top of the biomarker reader and adds two things the reader
 * lacks: gathering every page when paging is off, and replacing Name and Description with
 * translations for the query's language. Summaries are built from the full-model query, so they
 * come translated too. Event queries delegate to the aggregate event reader, and the detailed
 * variant enriches those events through the account and administrator readers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

/// <summary>
/// Reads biomarkers, translated when a language is asked for, and their event history.
/// </summary>
public class BiomarkerQueryHandler : IBiomarkerQueryHandler
{
    private readonly IBiomarkerReader biomarkerReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    /// <summary>
    /// Used only by TranslateAsync, together with the text translation handler below.
    /// </summary>
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

    public BiomarkerQueryHandler(IBiomarkerReader biomarkerReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler)
    {
        this.biomarkerReader = biomarkerReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
    }

    public async Task<PagedResult<BiomarkerModel>> HandleAsync(BiomarkerGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<BiomarkerModel> result;
        if (query.Paged)
        {
            result = await biomarkerReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The caller's query object is reused and mutated on every page, so its Ids and
                // PageParameters keep the last values the iterator passed in after this returns.
                query.Ids = ids;
                query.PageParameters = p;
                return await biomarkerReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<BiomarkerModel> { ContinuationToken = null, Items = all };
        }

        // Both paths are translated in place after reading.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<BiomarkerSummaryModel>> HandleAsync(BiomarkerGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Keeps the continuation token of the full query; a null item list stays null rather than
        // becoming empty.
        return new PagedResult<BiomarkerSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new BiomarkerSummaryModel { Id = m.Id, Name = m.Name, Description = m.Description }).ToList()
        };
    }

    public async Task<BiomarkerModel> HandleAsync(BiomarkerGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await biomarkerReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // Wrapped in a one-element array so the single model goes through the same translation as
        // lists.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<BiomarkerModel> HandleAsync(BiomarkerGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // The result is not passed to TranslateAsync, so the name is matched and returned in
        // stored form; the command handler uses this lookup for its uniqueness check.
        var getAllQuery = new BiomarkerGetAllQuery { Name = query.Name };
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            // The same query object is reused, and only its page parameters change between pages.
            getAllQuery.PageParameters = p;
            return await biomarkerReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "Biomarker with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(BiomarkerGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The lambda defers the biomarker read to the event reader; that read goes straight to the
        // reader, so it is neither validated nor translated here.
        return await aggregateEventReader.GetAllAsync(() => biomarkerReader.HandleAsync(new BiomarkerGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(BiomarkerGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Events are read through the overload above and then enriched with account and
        // administrator details.
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// For each model two pairs are handed over: an English-text id computed from the model and a
    /// setter that writes the translated text back into Name or Description; the applier receives
    /// the language and decides what to write.
    /// </summary>
    private Task TranslateAsync(IEnumerable<BiomarkerModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetBiomarkerNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetBiomarkerDescriptionId(m), t => m.Description = t)
            });
}
