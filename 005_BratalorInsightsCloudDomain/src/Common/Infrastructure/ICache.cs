/*
 * Cache contract keyed by string. Each add and get-or-add form comes in three variants: no expiry,
 * an absolute expiry time, or a sliding window, and the get-or-add forms take a factory for the
 * missing item.
 */
using System;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICache
    {
        void Add<T>(string key, T item);
        void Add<T>(string key, T item, DateTimeOffset absoluteExpiration);
        void Add<T>(string key, T item, TimeSpan slidingExpiration);

        /// <summary>
        /// Get returns a nullable T, so a miss can surface as null or default rather than an
        /// exception.
        /// </summary>
        T? Get<T>(string key);

        T GetOrAdd<T>(string key, Func<T> addItemFactory);
        T GetOrAdd<T>(string key, Func<T> addItemFactory, DateTimeOffset absoluteExpiration);
        T GetOrAdd<T>(string key, Func<T> addItemFactory, TimeSpan slidingExpiration);

        void Remove(string key);

        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory);
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, DateTimeOffset expires);
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, TimeSpan slidingExpiration);

        Task<T?> GetAsync<T>(string key);
    }
}
