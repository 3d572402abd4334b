/*
 * Gives each derived service cache its own in-memory MemoryCache, with set, get, get-or-add and
 * remove operations. Each kind of add comes in three forms: no expiry, absolute expiry, or sliding
 * expiry. Entries live in an instance field, so they are shared only among callers holding the
 * same derived cache instance.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Backend.Common;

/// <summary>A service's cache, in this host's memory: each service's ICache derives from it.</summary>
public abstract class HostCache
{
    /// <summary>
    /// Created together with each instance, so two different derived caches never see each other's
    /// keys.
    /// </summary>
    private readonly MemoryCache cache = new(new MemoryCacheOptions());

    /// <summary>
    /// Overwrites any existing entry for the key, and the entry never expires.
    /// </summary>
    public void Add<T>(string key, T item) => cache.Set(key, item);

    public void Add<T>(string key, T item, DateTimeOffset absoluteExpiration) => cache.Set(key, item, absoluteExpiration);

    /// <summary>
    /// A sliding entry expires once it has gone unread for that span; each read restarts the span.
    /// </summary>
    public void Add<T>(string key, T item, TimeSpan slidingExpiration) => cache.Set(key, item, new MemoryCacheEntryOptions { SlidingExpiration = slidingExpiration });

    /// <summary>
    /// Returns default(T) for a missing key and also when the stored value is not a T, so a miss on
    /// an int key reads as 0.
    /// </summary>
    public T Get<T>(string key) => cache.TryGetValue(key, out T item) ? item : default;

    /// <summary>
    /// The factory runs only when the key is missing, and its result is kept with no expiry.
    /// </summary>
    public T GetOrAdd<T>(string key, Func<T> addItemFactory) => cache.GetOrCreate(key, _ => addItemFactory());

    /// <summary>
    /// Expiry is set on the new entry before the factory runs; an existing entry keeps its own
    /// expiry.
    /// </summary>
    public T GetOrAdd<T>(string key, Func<T> addItemFactory, DateTimeOffset absoluteExpiration) =>
        cache.GetOrCreate(key, e => { e.AbsoluteExpiration = absoluteExpiration; return addItemFactory(); });

    public T GetOrAdd<T>(string key, Func<T> addItemFactory, TimeSpan slidingExpiration) =>
        cache.GetOrCreate(key, e => { e.SlidingExpiration = slidingExpiration; return addItemFactory(); });

    public void Remove(string key) => cache.Remove(key);

    /// <summary>
    /// The factory's Task is awaited and its result, not the Task, is stored, so a later Get or
    /// GetAsync of the same key finds the value.
    /// </summary>
    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory) => cache.GetOrCreateAsync(key, _ => addItemFactory());

    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, DateTimeOffset expires) =>
        cache.GetOrCreateAsync(key, e => { e.AbsoluteExpiration = expires; return addItemFactory(); });

    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, TimeSpan slidingExpiration) =>
        cache.GetOrCreateAsync(key, e => { e.SlidingExpiration = slidingExpiration; return addItemFactory(); });

    /// <summary>
    /// A synchronous lookup wrapped in a completed task; a miss still gives default(T).
    /// </summary>
    public Task<T> GetAsync<T>(string key) => Task.FromResult(Get<T>(key));
}
