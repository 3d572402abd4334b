// Stand-in for the sign-in service's user store (Auth0 behind CloudCore's user infrastructure): users in UserStore,
// one per email address, the password set apart as a salted hash.
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;

namespace Backend.Common;

/// <summary>
/// Loads, inserts and updates user aggregates as documents in UserStore. Passwords never enter the
/// document; they go to the store's separate hash table.
/// </summary>
public class UserRepository : IUserRepository
{
    private readonly UserStore store;

    public UserRepository(UserStore store)
    {
        this.store = store;
    }

    public Task<AggregateWithMetadata<UserAggregate>> LoadAsync(UserIdentifier identifier, CancellationToken cancellationToken = default)
    {
        // The document path is derived from the identifier, and the same path is returned in the
        // metadata for the later update.
        var path = IdentifierPath.Of(identifier);
        var document = store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.");
        // A null ETag skips the concurrency check; any other value must equal the stored
        // document's current ETag.
        if (identifier.ETag != null && identifier.ETag != document.ETag)
            throw new OptimisticConcurrencyException($"{path} was changed since ETag {identifier.ETag}.");
        // The metadata carries the document's current ETag and path, which UpdateAsync hands back
        // to Replace.
        return Task.FromResult(new AggregateWithMetadata<UserAggregate>(StoreJson.ToObject<UserAggregate>(document.Content), document.AggregateInfo, path, document.ETag));
    }

    /// <exception cref="ObjectAlreadyExistsException">A user with this email exists.</exception>
    public Task<UserModel> InsertAsync(UserAggregate aggregate, string password, CancellationToken cancellationToken = default)
    {
        // Locking the store makes the email check and the insert a single step for every caller
        // that locks the same store instance, so two concurrent inserts with one email cannot both
        // pass the check.
        lock (store)
        {
            // The email comparison ignores case, so the addresses "A@x" and "a@X" count as the
            // same user.
            if (store.Collection("Users").Any(d => string.Equals(d.Content.Value<string>("Email"), aggregate.Email, StringComparison.OrdinalIgnoreCase)))
                throw new ObjectAlreadyExistsException($"A user with email {aggregate.Email} already exists.");
            var document = store.Insert(IdentifierPath.Of(aggregate), StoreJson.ToJObject(aggregate), aggregate.Id);
            // The hash is stored after the document exists; SetPassword ignores a null or empty
            // password, which leaves that user with no hash, and CheckPassword then fails.
            store.SetPassword(aggregate.Id, password);
            return Task.FromResult(document.ToModel<UserModel>());
        }
    }

    public Task<UserModel> UpdateAsync(AggregateWithMetadata<UserAggregate> aggregateWithMetadata, CancellationToken cancellationToken = default)
    {
        // Uses the loaded path when there is one and falls back to a path built from the
        // aggregate; the loaded ETag goes to Replace.
        var document = store.Replace(aggregateWithMetadata.Path ?? IdentifierPath.Of(aggregateWithMetadata.Aggregate),
            StoreJson.ToJObject(aggregateWithMetadata.Aggregate), aggregateWithMetadata.ETag, aggregateWithMetadata.Aggregate.Id);
        return Task.FromResult(document.ToModel<UserModel>());
    }

    public async Task<UserModel> UpdateAsync(AggregateWithMetadata<UserAggregate> aggregateWithMetadata, string password, CancellationToken cancellationToken = default)
    {
        // The password is set only after the document update has returned; an empty password
        // leaves the old hash in place.
        var model = await UpdateAsync(aggregateWithMetadata, cancellationToken).ConfigureAwait(false);
        store.SetPassword(model.Id, password);
        return model;
    }
}
