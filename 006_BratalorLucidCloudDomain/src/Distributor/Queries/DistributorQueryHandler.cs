/*
 * Answers distributor queries through the distributor reader, the product query handler and the
 * aggregate event reader. The list handler is the hub: unpaged reads gather every page through
 * AggregateReaderIterator, the summary query projects that handler's result, and the abbreviation
 * lookup scans its full unpaged output. Name lookups run GetSingleAsync over a list query, id
 * lookups go straight to the reader after a required-string check, and the detail queries build on
 * the id and event handlers, adding products or account and administrator details.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// Reads distributors, their products and their event history.
/// </summary>
public class DistributorQueryHandler : IDistributorQueryHandler
{
    private readonly IDistributorReader distributorReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly IDistributorProductQueryHandler distributorProductQueryHandler;

    public DistributorQueryHandler(IDistributorReader distributorReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader,
        IAdministratorReader administratorReader, IDistributorProductQueryHandler distributorProductQueryHandler)
    {
        this.distributorReader = distributorReader;
        this.aggregateEventReader = aggregateEventReader;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.distributorProductQueryHandler = distributorProductQueryHandler;
    }

    public async Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default)
    {
        PagedResult<DistributorModel> result;
        // When paged, the reader returns one page together with its continuation token.
        if (query.Paged)
        {
            result = await distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // Every page is gathered, so the result carries no continuation token.
            var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
            {
                // The iterator supplies each batch of ids and page parameters, and the caller's
                // query object is overwritten in place, so afterwards its Ids and PageParameters
                // hold the last values used; query.Ids is read once as the starting id set.
                query.Ids = ids;
                query.PageParameters = p;
                return await distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, query.Ids).ConfigureAwait(false);
            result = new PagedResult<DistributorModel> { ContinuationToken = null, Items = all };
        }

        return result;
    }

    public async Task<PagedResult<DistributorSummaryModel>> HandleAsync(DistributorGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Reuses the list handler, so Paged and every filter of the inner query apply; a null
        // inner Query fails in that handler when Paged is read.
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // A null Items stays null instead of becoming an empty list, and the continuation token
        // passes through unchanged so paging can continue.
        return new PagedResult<DistributorSummaryModel>
        {
            ContinuationToken = result.ContinuationToken,
            Items = result.Items?.Select(m => new DistributorSummaryModel { Id = m.Id, Name = m.Name, Abbreviation = m.Abbreviation, Archived = m.Archived, Published = m.Published }).ToList()
        };
    }

    public async Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        // Whatever the reader returns for an id is passed on unchanged, with no not-found check
        // here.
        return await distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorModel> HandleAsync(DistributorGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Name, nameof(query.Name));
        // Name is a list filter, so the lookup runs through GetSingleAsync, which supplies the
        // given not-found message.
        return await GetSingleAsync(new DistributorGetAllQuery { Name = query.Name }, "Distributor with Name " + query.Name + " not found", cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The abbreviation is not a filter of the reader, so every distributor is read and compared
    /// ignoring case, as names are.
    /// </summary>
    public async Task<DistributorModel> HandleAsync(DistributorGetByAbbreviationQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Abbreviation, nameof(query.Abbreviation));
        // The read is unpaged, so every distributor is loaded and the cost grows with their
        // number.
        var all = (await HandleAsync(new DistributorGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
        // For example, the abbreviation "abc" matches a stored "ABC"; the first match in list
        // order is returned.
        return all?.FirstOrDefault(d => string.Equals(d.Abbreviation, query.Abbreviation, StringComparison.InvariantCultureIgnoreCase))
            ?? throw new ObjectNotFoundException("Distributor with Abbreviation " + query.Abbreviation + " not found");
    }

    /// <summary>
    /// The distributor with summaries of all its products.
    /// </summary>
    public async Task<DistributorWithDetailsModel> HandleAsync(DistributorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Going through the id handler applies its id check; the product query then uses the
        // returned distributor's Id and sets Paged to false, so all product pages are read.
        var distributor = await HandleAsync(new DistributorGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);
        var products = await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllSummariesQuery { Query = new DistributorProductGetAllQuery { DistributorId = distributor.Id, Paged = false } }, cancellationToken).ConfigureAwait(false);
        return new DistributorWithDetailsModel { Distributor = distributor, Products = products.Items };
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The event reader is given a loader for this distributor, plus the query with its order
        // and page options.
        return await aggregateEventReader.GetAllAsync(() => distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // The events are read first with the inner query's paging, and then that same page is
        // enriched with account and administrator details.
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    private async Task<DistributorModel> GetSingleAsync(DistributorGetAllQuery getAllQuery, string notFoundMessage, CancellationToken cancellationToken)
    {
        // Each page request reuses getAllQuery and overwrites its PageParameters; the result and
        // the not-found handling come from AggregateReaderIterator.GetSingleAsync.
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await distributorReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, notFoundMessage).ConfigureAwait(false);
    }
}
