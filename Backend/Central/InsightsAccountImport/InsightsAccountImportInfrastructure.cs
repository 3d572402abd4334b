/*
 * Serves the insights account import from CentralStore. The reader answers get-by-id and paged
 * get-all queries, the repository saves the import aggregate through the generic aggregate base
 * class, and the settings class exposes the FreeOnly switch. Each reader method runs synchronously
 * and returns an already completed task.
 */
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.InsightsAccountImport;

public class InsightsAccountImportReader : IInsightsAccountImportReader
{
    private readonly CentralStore store;

    public InsightsAccountImportReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The return type is nullable, unlike the get-by-id readers in the files beside it, which go
    /// through QueryFilter.GetById instead of CentralPage.GetOrNull.
    /// </summary>
    public Task<InsightsAccountImportModel?> HandleAsync(InsightsAccountImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.GetOrNull<InsightsAccountImportModel>(store, query));

    public Task<PagedResult<InsightsAccountImportModel>> HandleAsync(InsightsAccountImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<InsightsAccountImportModel>(store, query));
}

/// <summary>Central:InsightsAccountImport:FreeOnly (false when unset).</summary>
public class InsightsAccountImportSettings : IInsightsAccountImportSettings
{
    public InsightsAccountImportSettings(IConfiguration configuration)
    {
        // GetValue<bool> is read once here, so later changes to configuration are not seen by this
        // instance.
        FreeOnly = configuration.GetValue<bool>("Central:InsightsAccountImport:FreeOnly");
    }

    public bool FreeOnly { get; }
}

public class InsightsAccountImportRepository : AggregateRepository<InsightsAccountImportIdentifier, InsightsAccountImportAggregate, InsightsAccountImportModel>, IInsightsAccountImportRepository
{
    public InsightsAccountImportRepository(CentralStore store)
        : base(store)
    {
    }
}
