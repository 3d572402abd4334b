/*
 * Reads services through the service reader and, before returning lists or a single service by id,
 * replaces Name and Description with translations for the requested language. Name lookups and
 * event reads go straight to the reader and are not translated. The detailed query builds on the
 * by-id query and then fetches indication summaries in the same language. The event-with-details
 * query builds on the event query and adds account and administrator details.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

/// <summary>
/// Reads services, translated when a language is asked for, and their event history.
/// </summary>
public class ServiceQueryHandler : IServiceQueryHandler
{
    /// <summary>
    /// Source of the stored service models for every query here.
    /// </summary>
    private readonly IServiceReader serviceReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
    private readonly IIndicationQueryHandler indicationQueryHandler;
    private readonly IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler;

    public ServiceQueryHandler(IServiceReader serviceReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler,
        IIndicationQueryHandler indicationQueryHandler, IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler)
    {
        this.serviceReader = serviceReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
        this.indicationQueryHandler = indicationQueryHandler;
        this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
    }

    public async Task<PagedResult<ServiceModel>> HandleAsync(ServiceGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<ServiceModel> result;
        // With Paged false, all pages for the query are read and combined into one list.
        if (query.Paged)
        {
            result = await serviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The lambda writes the ids and page parameters the iterator passes into the
                // caller's query object, so that query is left changed once the call returns.
                query.Ids = ids;
                query.PageParameters = p;
                return await serviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<ServiceModel> { ContinuationToken = null, Items = all };
        }

        // Translation changes the returned models in place after reading, in both the paged and
        // unpaged branches.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<ServiceSummaryModel>> HandleAsync(ServiceGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Reuses the full list query, so paging, id filtering and translation match it; only four
        // fields are copied to each summary.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // A null Items list stays null rather than becoming empty.
        return new PagedResult<ServiceSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new ServiceSummaryModel { Id = m.Id, Name = m.Name, Description = m.Description, Image = m.Image }).ToList()
        };
    }

    public async Task<ServiceModel> HandleAsync(ServiceGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await serviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // The single model is wrapped in an array so that one translation path serves one item and
        // many.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<ServiceModel> HandleAsync(ServiceGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // Only the name is set and TranslateAsync is not called, so the stored name and
        // description come back; the command handler uses this query to test name uniqueness.
        var getAllQuery = new ServiceGetAllQuery { Name = query.Name };
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await serviceReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "Service with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    /// <summary>
    /// The service with summaries of its indications, in the same language; ids that no longer
    /// read back are left out.
    /// </summary>
    public async Task<ServiceWithDetailsModel> HandleAsync(ServiceGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // The service comes from the by-id query, so it is already translated and an empty id is
        // rejected before any indications are fetched.
        var result = new ServiceWithDetailsModel
        {
            Service = await HandleAsync(new ServiceGetByIdQuery { Id = query.Id, Language = query.Language }, cancellationToken).ConfigureAwait(false)
        };

        // A null or empty list leaves Indications null rather than empty.
        if (result.Service.IndicationIds != null && result.Service.IndicationIds.Any())
        {
            // Fetched unpaged and in the service's language, so all summaries arrive in one result
            // and match its translation.
            result.Indications = (await indicationQueryHandler.HandleAsync(new IndicationGetAllSummariesQuery { Query = new IndicationGetAllQuery { Paged = false, Ids = result.Service.IndicationIds, Language = query.Language } }, cancellationToken).ConfigureAwait(false)).Items;
        }

        if (result.Service.EmotionalIndicationIds != null && result.Service.EmotionalIndicationIds.Any())
        {
            result.EmotionalIndications = (await emotionalIndicationQueryHandler.HandleAsync(new EmotionalIndicationGetAllSummariesQuery { Query = new EmotionalIndicationGetAllQuery { Paged = false, Ids = result.Service.EmotionalIndicationIds, Language = query.Language } }, cancellationToken).ConfigureAwait(false)).Items;
        }

        return result;
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(ServiceGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The reader function loads the service without a language, so the event reader gets the
        // untranslated model; order and page parameters come from the query.
        return await aggregateEventReader.GetAllAsync(() => serviceReader.HandleAsync(new ServiceGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ServiceGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // The events are read first, then the account and administrator readers add details to
        // those events.
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// For each model, pairs a text id computed from the model with a setter, so translated text is
    /// written back into Name or Description on the model itself.
    /// </summary>
    private Task TranslateAsync(IEnumerable<ServiceModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetServiceNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetServiceDescriptionId(m), t => m.Description = t)
            });
}
