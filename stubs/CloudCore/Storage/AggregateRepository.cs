// Stand-in for the CloudCore framework's cloud database and blob storage: in memory.
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.Storage;

/// <summary>Loads and saves one kind of aggregate; the base of the parts' IXRepository interfaces.</summary>
public interface IAggregateRepository<TIdentifier, TAggregate, TModel>
{
    /// <exception cref="ObjectNotFoundException">Nothing is stored under the identifier's path.</exception>
    Task<AggregateWithMetadata<TAggregate>> LoadAsync(TIdentifier identifier, CancellationToken cancellationToken = default);

    Task<TModel> InsertAsync(TAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default);

    /// <exception cref="OptimisticConcurrencyException">The aggregate changed since it was loaded.</exception>
    Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default);

    Task DeleteAsync(TIdentifier identifier, CancellationToken cancellationToken = default);
}

/// <summary>An aggregate repository that keeps the request of each change as the stored event's Request.</summary>
public interface IAggregateRepository<TIdentifier, TAggregate, TModel, TRequest>
    : IAggregateRepository<TIdentifier, TAggregate, TModel>
{
    Task<TModel> InsertAsync(TAggregate aggregate, TRequest request, string userId,
        CancellationToken cancellationToken = default);

    Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, TRequest request,
        string userId = null, CancellationToken cancellationToken = default);
}

/// <summary>Stores aggregates as JSON documents at the path of their [Identifier] properties.</summary>
public class AggregateRepository<TIdentifier, TAggregate, TModel> : IAggregateRepository<TIdentifier, TAggregate, TModel>
{
    public AggregateRepository(DocumentStore store)
    {
        Store = store;
    }

    protected DocumentStore Store { get; }

    public virtual Task<AggregateWithMetadata<TAggregate>> LoadAsync(TIdentifier identifier,
        CancellationToken cancellationToken = default)
    {
        var path = IdentifierPath.Of(identifier);
        var document = Store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.");
        // An identifier that carries an ETag asks for that version only.
        if (identifier is AggregateIdentifier { ETag: not null } withETag && withETag.ETag != document.ETag)
        {
            throw new OptimisticConcurrencyException($"{path} was changed since ETag {withETag.ETag}.");
        }

        var aggregate = StoreJson.ToObject<TAggregate>(document.Content);
        return Task.FromResult(new AggregateWithMetadata<TAggregate>(aggregate, document.AggregateInfo, path, document.ETag));
    }

    public virtual Task<TModel> InsertAsync(TAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default) =>
        Insert(aggregate, null, createdByUserId, _OccurredOn ?? eventDate);

    public virtual Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default) =>
        Update(aggregateWithMetadata, null, userId, _OccurredOn);

    public virtual Task DeleteAsync(TIdentifier identifier, CancellationToken cancellationToken = default)
    {
        Store.Delete(IdentifierPath.Of(identifier));
        return Task.CompletedTask;
    }

    protected Task<TModel> Insert(TAggregate aggregate, object request, string userId, DateTime? occurredOn)
    {
        var document = Store.Insert(IdentifierPath.Of(aggregate), StoreJson.ToJObject(aggregate), userId,
            request as IAggregateRequest, occurredOn);
        return Task.FromResult(document.ToModel<TModel>());
    }

    protected Task<TModel> Update(AggregateWithMetadata<TAggregate> aggregateWithMetadata, object request, string userId,
        DateTime? occurredOn)
    {
        var path = aggregateWithMetadata.Path ?? IdentifierPath.Of(aggregateWithMetadata.Aggregate);
        var document = Store.Replace(path, StoreJson.ToJObject(aggregateWithMetadata.Aggregate),
            aggregateWithMetadata.ETag, userId, request as IAggregateRequest, occurredOn);
        return Task.FromResult(document.ToModel<TModel>());
    }
}

public class AggregateRepository<TIdentifier, TAggregate, TModel, TRequest>
    : AggregateRepository<TIdentifier, TAggregate, TModel>, IAggregateRepository<TIdentifier, TAggregate, TModel, TRequest>
{
    public AggregateRepository(DocumentStore store)
        : base(store)
    {
    }

    public virtual Task<TModel> InsertAsync(TAggregate aggregate, TRequest request, string userId,
        CancellationToken cancellationToken = default) =>
        Insert(aggregate, request, userId, null);

    public virtual Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, TRequest request,
        string userId = null, CancellationToken cancellationToken = default) =>
        Update(aggregateWithMetadata, request, userId, null);
}
