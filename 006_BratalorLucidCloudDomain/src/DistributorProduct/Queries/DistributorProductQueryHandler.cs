/*
 * Answers the product queries of one distributor. Each handler reads through the product reader
 * and then passes the loaded models through TranslateAsync, which pairs each translatable text
 * with a setter. The list query either returns a single page or walks every page through
 * AggregateReaderIterator. The summary and details queries build on the list and by-id handlers,
 * so they inherit those handlers' validation and translation. Event queries give the event reader
 * a loader for the product, and the detailed form resolves the acting users through the account
 * and administrator readers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;

/// <summary>
/// Reads a distributor's products, translated when a language is asked for, and their event history.
/// </summary>
public class DistributorProductQueryHandler : IDistributorProductQueryHandler
{
    private readonly IDistributorProductReader distributorProductReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
    private readonly IDistributorReader distributorReader;

    public DistributorProductQueryHandler(IDistributorProductReader distributorProductReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler,
        IDistributorReader distributorReader)
    {
        this.distributorProductReader = distributorProductReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
        this.distributorReader = distributorReader;
    }

    public async Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // A missing distributor id is rejected before any read is made.
        RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
        PagedResult<DistributorProductModel> result;
        // Paged mode returns the reader's page unchanged, continuation token included, so the
        // caller can go on paging.
        if (query.Paged)
        {
            result = await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The iterator calls this once per page with the ids and page parameters to use.
                // The same query object is rewritten on each call, so after the loop it holds the
                // last values the iterator passed in.
                query.Ids = ids;
                query.PageParameters = p;
                return await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<DistributorProductModel> { ContinuationToken = null, Items = all };
        }

        // In both branches, translation runs on the final list after all pages are in.
        await TranslateAsync(result.Items, query.Language, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(DistributorProductGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Runs the full list handler, so the summaries are built from models that are already
        // translated and keep the list's continuation token.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Items are copied field by field, and a null item list stays null rather than becoming
        // empty.
        return new PagedResult<DistributorProductSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new DistributorProductSummaryModel { DistributorId = m.DistributorId, Id = m.Id, Name = m.Name, Description = m.Description, Image = m.Image }).ToList()
        };
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        var model = await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // The single model is wrapped in an array so it goes through the same translation path as
        // a list.
        await TranslateAsync(new[] { model }, query.Language, cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // Language is not carried over and no translation is applied, so the returned model keeps
        // its stored texts.
        var getAllQuery = new DistributorProductGetAllQuery { DistributorId = query.DistributorId, Name = query.Name };
        // GetSingleAsync receives a paging callback and a not-found message that names the
        // product.
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await distributorProductReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "DistributorProduct with Name " + query.Name + " not found").ConfigureAwait(false);
    }

    public async Task<DistributorProductWithDetailsModel> HandleAsync(DistributorProductGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Reuses the by-id handler, so the product is validated and translated before the
        // distributor is read.
        var product = await HandleAsync(new DistributorProductGetByIdQuery { DistributorId = query.DistributorId, Id = query.Id, Language = query.Language }, cancellationToken).ConfigureAwait(false);
        // The distributor is looked up by the DistributorId on the loaded product, not by the
        // query's field.
        var distributor = await distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = product.DistributorId }, cancellationToken).ConfigureAwait(false);

        // Only the distributor's id, name, abbreviation and its archived and published flags are
        // copied into the summary.
        return new DistributorProductWithDetailsModel
        {
            DistributorProduct = product,
            Distributor = new Distributor.Models.DistributorSummaryModel { Id = distributor.Id, Name = distributor.Name, Abbreviation = distributor.Abbreviation, Archived = distributor.Archived, Published = distributor.Published }
        };
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorProductGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The product read is handed over as a delegate, together with the query, its order flag
        // and its page parameters. When the product is loaded is left to the event reader.
        return await aggregateEventReader.GetAllAsync(() => distributorProductReader.HandleAsync(new DistributorProductGetByIdQuery { DistributorId = query.DistributorId, Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Works only on the single page of events read above.
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Each product yields a text id and setter for its name and for its description, then one pair
    /// per description section, keyed by the product and the section's id. For example, a product
    /// with three sections gives five pairs. A null section list counts as empty. Each section
    /// setter writes to its own section object, so translated text lands on the model itself.
    /// </summary>
    private Task TranslateAsync(IEnumerable<DistributorProductModel> items, string language, CancellationToken cancellationToken) =>
        TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, items, language, cancellationToken,
            m => new (string, Action<string>)[]
            {
                (EnglishTextIdCalculator.GetDistributorProductNameId(m), t => m.Name = t),
                (EnglishTextIdCalculator.GetDistributorProductDescriptionId(m), t => m.Description = t)
            }.Concat((m.DescriptionSections ?? Enumerable.Empty<DistributorProductDescriptionSectionModel>())
                .Select(s => (EnglishTextIdCalculator.GetDistributorProductDescriptionSectionId(m, s.Id), (Action<string>)(t => s.Text = t)))));
}
