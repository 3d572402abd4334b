/*
 * String-keyed cache for items of any type. Add, GetOrAdd and GetOrAddAsync each come without
 * expiry, with an absolute expiry time or with a sliding window. GetOrAdd takes a factory for the
 * value, either synchronous or task-returning, and Remove drops one key.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface ICache
{
    void Add<T>(string key, T item);
    void Add<T>(string key, T item, DateTimeOffset absoluteExpiration);
    void Add<T>(string key, T item, TimeSpan slidingExpiration);
    T Get<T>(string key);
    T GetOrAdd<T>(string key, Func<T> addItemFactory);
    T GetOrAdd<T>(string key, Func<T> addItemFactory, DateTimeOffset absoluteExpiration);
    T GetOrAdd<T>(string key, Func<T> addItemFactory, TimeSpan slidingExpiration);
    void Remove(string key);
    Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory);
    Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, DateTimeOffset expires);
    Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, TimeSpan slidingExpiration);
    Task<T> GetAsync<T>(string key);
}
