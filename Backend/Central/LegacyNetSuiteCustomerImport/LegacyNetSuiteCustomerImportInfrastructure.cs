/*
 * Supports the legacy NetSuite customer import. The reader and repository handle the import
 * records in CentralStore, and the primary-contact reader takes names from the cached customers in
 * LegacyNetSuiteCacheStore. The item-mapping reader serves a mapping list from configuration, and
 * the add reader lists the pending add records. Every method computes its result synchronously and
 * returns a completed task.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.LegacyNetSuiteCustomerImport;

public class LegacyNetSuiteCustomerImportReader : ILegacyNetSuiteCustomerImportReader
{
    private readonly CentralStore store;

    public LegacyNetSuiteCustomerImportReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The return type is non-nullable, and the lookup goes through QueryFilter.GetById like the
    /// other get-by-id readers.
    /// </summary>
    public Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<LegacyNetSuiteCustomerImportModel>(store, query));

    public Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<LegacyNetSuiteCustomerImportModel>(store, query));
}

public class LegacyNetSuiteCustomerImportRepository : AggregateRepository<LegacyNetSuiteCustomerImportIdentifier, LegacyNetSuiteCustomerImportAggregate, LegacyNetSuiteCustomerImportModel>, ILegacyNetSuiteCustomerImportRepository
{
    public LegacyNetSuiteCustomerImportRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>The primary contact of each cached legacy customer (not deleted): the customer's person name, by customer id.</summary>
public class LegacyNetSuiteCustomerPrimaryContactReader : ILegacyNetSuiteCustomerPrimaryContactReader
{
    private readonly LegacyNetSuiteCacheStore cache;

    public LegacyNetSuiteCustomerPrimaryContactReader(LegacyNetSuiteCacheStore cache)
    {
        this.cache = cache;
    }

    /// <summary>
    /// IsDeleted is read as bool?, so a missing or null flag counts as not deleted, and only an
    /// explicit true excludes a customer. A customer without Model, or without Model.PersonName, is
    /// skipped; the ?. guards against a missing Model. A name part that is absent comes out as
    /// null. For example, a customer with no IsDeleted and PersonName { FirstName "A" } yields
    /// FirstName "A" and LastName null. ToList builds the list before returning, so the cache is
    /// read during this call and not when the caller enumerates.
    /// </summary>
    public Task<IEnumerable<LegacyNetSuiteCustomerPrimaryContactModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LegacyNetSuiteCustomerPrimaryContactModel>>(cache.Collection("CachedCustomers")
            .Where(d => d.Content.Value<bool?>("IsDeleted") != true && d.Content["Model"]?["PersonName"] != null)
            .Select(d => new LegacyNetSuiteCustomerPrimaryContactModel
            {
                Id = d.Id,
                FirstName = (string)d.Content["Model"]["PersonName"]["FirstName"],
                LastName = (string)d.Content["Model"]["PersonName"]["LastName"],
            }).ToList());
}

/// <summary>The legacy item mappings, kept as the setting Central:LegacyNetSuiteItemMappings (empty when unset).</summary>
public class LegacyNetSuiteItemMappingReader : ILegacyNetSuiteItemMappingReader
{
    private readonly IConfiguration configuration;

    public LegacyNetSuiteItemMappingReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Loads the whole list and returns the first entry whose ItemId equals itemId, using ordinal
    /// string comparison. When ItemIds repeat, the earliest entry in configuration wins. No match
    /// throws ObjectNotFoundException instead of returning null.
    /// </summary>
    public async Task<LegacyNetSuiteItemMappingModel> GetByIdFromCacheAsync(string itemId, CancellationToken cancellationToken = default) =>
        (await GetAllFromCacheAsync(cancellationToken)).FirstOrDefault(m => m.ItemId == itemId)
        ?? throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException($"Legacy item mapping {itemId} was not found.");

    /// <summary>
    /// Binds the setting again on every call. An unset section binds to null and becomes an empty
    /// list.
    /// </summary>
    public Task<IEnumerable<LegacyNetSuiteItemMappingModel>> GetAllFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LegacyNetSuiteItemMappingModel>>(configuration.GetSection("Central:LegacyNetSuiteItemMappings").Get<List<LegacyNetSuiteItemMappingModel>>() ?? new List<LegacyNetSuiteItemMappingModel>());
}

/// <summary>The pending add records of the legacy customer import (collection LegacyNetSuiteCustomerImportAdds).</summary>
public class LegacyNetSuiteItemAddReader : ILegacyNetSuiteItemAddReader
{
    private readonly CentralStore store;

    public LegacyNetSuiteItemAddReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Returns every record of the LegacyNetSuiteCustomerImportAdds collection through
    /// QueryFilter.All, with no filtering or paging here.
    /// </summary>
    public Task<IEnumerable<LegacyNetSuiteCustomerImportAddModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.All<LegacyNetSuiteCustomerImportAddModel>(store, "LegacyNetSuiteCustomerImportAdds"));
}
