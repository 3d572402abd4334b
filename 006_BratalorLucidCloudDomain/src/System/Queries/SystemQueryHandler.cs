/*
 * Answers system queries by reading through the system reader, then overwriting names and
 * descriptions with translations for the requested language. The summary and details queries are
 * built on the list and by-id queries, so they get that translation too. The by-name lookup and
 * the event history read untranslated data. Unpaged lists are gathered page by page through the
 * aggregate reader iterator. Event queries go through the aggregate event reader, and the detailed
 * form adds account and administrator data to those events.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

namespace Bratalor.Lucid.Cloud.Domain.System.Queries;

/// <summary>
/// Reads systems, translated when a language is asked for, and their event history.
/// </summary>
public class SystemQueryHandler : ISystemQueryHandler
{
    private readonly ISystemReader systemReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
    private readonly IBiomarkerQueryHandler biomarkerQueryHandler;

    public SystemQueryHandler(ISystemReader systemReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler,
        IBiomarkerQueryHandler biomarkerQueryHandler)
    {
        this.systemReader = systemReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
        this.biomarkerQueryHandler = biomarkerQueryHandler;
    }

    /// <summary>
    /// When Paged is set, one page is returned as the reader gives it, continuation token included;
    /// otherwise every page is collected.
    /// </summary>
    public async Task<PagedResult<SystemModel>> HandleAsync(SystemGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<SystemModel> result;
        if (query.Paged)
        {
            result = await systemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The iterator supplies the ids and page parameters for each call, and they are
                // written onto the caller's query object, so that object is changed after the
                // call.
                query.Ids = ids;
                query.PageParameters = p;
                return await systemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<SystemModel> { ContinuationToken = null, Items = all };
        }

        // Translation runs after paging on both paths, so only the returned items are translated.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<SystemSummaryModel>> HandleAsync(SystemGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Goes through the list query so the summaries are translated too; a null Items list maps
        // to null.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return new PagedResult<SystemSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new SystemSummaryModel { Id = m.Id, Name = m.Name, CategoryId = m.CategoryId, Description = m.Description, Image = m.Image }).ToList()
        };
    }

    public async Task<SystemModel> HandleAsync(SystemGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // An empty id fails before the reader is called.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await systemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // Wrapped in a one-element array so the list translation can be reused.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<SystemModel> HandleAsync(SystemGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // No language is set and no translation is applied, so the match uses the stored name.
        var getAllQuery = new SystemGetAllQuery { Name = query.Name };
        // The system command handler's name check treats an ObjectNotFoundException from this call
        // as meaning the name is free.
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await systemReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "System with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    /// <summary>
    /// The system with summaries of its biomarkers, in the same language; ids that no longer
    /// read back are left out.
    /// </summary>
    public async Task<SystemWithDetailsModel> HandleAsync(SystemGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // The same language goes to the system and to its biomarkers, so both come back in it.
        var result = new SystemWithDetailsModel
        {
            System = await HandleAsync(new SystemGetByIdQuery { Id = query.Id, Language = query.Language }, cancellationToken).ConfigureAwait(false)
        };

        // With no biomarker ids, the biomarker query is skipped and Biomarkers stays null.
        if (result.System.BiomarkerIds != null && result.System.BiomarkerIds.Any())
        {
            // Unpaged, so all listed biomarkers come back in one result.
            result.Biomarkers = (await biomarkerQueryHandler.HandleAsync(new BiomarkerGetAllSummariesQuery { Query = new BiomarkerGetAllQuery { Paged = false, Ids = result.System.BiomarkerIds, Language = query.Language } }, cancellationToken).ConfigureAwait(false)).Items;
        }

        return result;
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(SystemGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The lambda reads the system by id without a language; the event reader decides when to
        // run it.
        return await aggregateEventReader.GetAllAsync(() => systemReader.HandleAsync(new SystemGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(SystemGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Events are read first through the plain events query, then given account and
        // administrator details.
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Each model yields two pairs, the English text ids of its name and of its description, each
    /// with a setter that overwrites that field with the translated text.
    /// </summary>
    private Task TranslateAsync(IEnumerable<SystemModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetSystemNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetSystemDescriptionId(m), t => m.Description = t)
            });
}
