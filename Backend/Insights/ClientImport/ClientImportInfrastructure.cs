/*
 * Reads and stores client imports in the Insights store through the shared helpers. Lookups go by
 * identifier, listings follow the query's own filters and paging, and saving comes from the
 * generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ClientImport.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientImport.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;
using Bratalor.Insights.Cloud.Domain.ClientImport.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ClientImport;

public class ClientImportReader : IClientImportReader
{
    private readonly InsightsStore store;

    public ClientImportReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Looks the import up by the query's identifier; the work is synchronous.
    /// </summary>
    public Task<ClientImportModel> HandleAsync(ClientImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientImportModel>(store, query));

    /// <summary>
    /// No extra filter is passed, so paged queries use the store's own query, and Paged set to
    /// false returns every match.
    /// </summary>
    public Task<PagedResult<ClientImportModel>> HandleAsync(ClientImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ClientImportModel>(store, query));
}

/// <summary>
/// Storage comes from the generic base, which is given no request type.
/// </summary>
public class ClientImportRepository : AggregateRepository<ClientImportIdentifier, ClientImportAggregate, ClientImportModel>, IClientImportRepository
{
    public ClientImportRepository(InsightsStore store)
        : base(store)
    {
    }
}
