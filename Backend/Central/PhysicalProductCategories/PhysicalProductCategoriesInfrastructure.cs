/*
 * Keeps the single physical product categories aggregate together with a history of its versions.
 * The repository lets the base class insert or update the document at
 * PhysicalProductCategories/{id}, then copies what was stored to
 * PhysicalProductCategories/{id}/Versions/{version}. The reader loads either the current document
 * at the fixed id 1 or one of those version copies.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.PhysicalProductCategories;

/// <summary>
/// The one categories aggregate (id "1"), and a copy of each version at PhysicalProductCategories/1/Versions/{version}.
/// </summary>
public class PhysicalProductCategoriesRepository : AggregateRepository<PhysicalProductCategoriesIdentifier, PhysicalProductCategoriesAggregate, PhysicalProductCategoriesModel>, IPhysicalProductCategoriesRepository
{
    public PhysicalProductCategoriesRepository(CentralStore store)
        : base(store)
    {
    }

    /// <summary>
    /// The base write runs first because KeepVersion reads the document back from the store and
    /// must see the new content and version number.
    /// </summary>
    public override async Task<PhysicalProductCategoriesModel> InsertAsync(PhysicalProductCategoriesAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default) =>
        KeepVersion(await base.InsertAsync(aggregate, createdByUserId, _OccurredOn, eventId, eventDate, cancellationToken));

    public override async Task<PhysicalProductCategoriesModel> UpdateAsync(AggregateWithMetadata<PhysicalProductCategoriesAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default) =>
        KeepVersion(await base.UpdateAsync(aggregateWithMetadata, userId, _OccurredOn, cancellationToken));

    /// <summary>
    /// An update that brings the stored document to version 4 also writes
    /// PhysicalProductCategories/1/Versions/4, with the same content and the id of the user who
    /// last modified it. The model is returned unchanged.
    /// </summary>
    private PhysicalProductCategoriesModel KeepVersion(PhysicalProductCategoriesModel model)
    {
        var document = Store.Get($"PhysicalProductCategories/{model.Id}");
        Store.Insert($"PhysicalProductCategories/{model.Id}/Versions/{document.AggregateInfo.Version}", document.Content, document.AggregateInfo.LastModifiedByUserId);
        return model;
    }
}

public class PhysicalProductCategoriesReader : IPhysicalProductCategoriesReader
{
    /// <summary>
    /// A fixed path: this reader only ever reads the aggregate with id 1.
    /// </summary>
    private const string Path = "PhysicalProductCategories/1";
    private readonly CentralStore store;

    public PhysicalProductCategoriesReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// A missing document throws ObjectNotFoundException naming the path, instead of returning
    /// null.
    /// </summary>
    public Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult((store.Get(Path) ?? throw new ObjectNotFoundException($"{Path} was not found.")).ToModel<PhysicalProductCategoriesModel>());

    public Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default)
    {
        // The version segment comes from IdentifierPath.Of(query) and is appended below the
        // aggregate's path, which is where KeepVersion writes its copies.
        var path = $"{Path}/{IdentifierPath.Of(query)}";
        var model = (store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.")).ToModel<PhysicalProductCategoriesModel>();
        // The id is set explicitly, so the returned version always carries the aggregate's id "1",
        // whatever the conversion of the copy produced.
        model.Id = "1";
        return Task.FromResult(model);
    }
}
