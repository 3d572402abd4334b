/*
 * Cache keyed by string that holds typed values. Adding comes with no expiry, an absolute
 * DateTimeOffset expiry or a sliding TimeSpan expiry, and get-or-add takes a factory delegate in
 * sync and async forms.
 */
using System;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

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
    /// <summary>
    /// This parameter is named expires rather than absoluteExpiration, so callers that use named
    /// arguments must spell it differently here.
    /// </summary>
    Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, DateTimeOffset expires);
    Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, TimeSpan slidingExpiration);
    Task<T> GetAsync<T>(string key);
}
