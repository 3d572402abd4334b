/*
 * Answers three category queries. The plain and by-version queries go straight to the reader. The
 * cache query asks the shared cache under one fixed key and, on a miss, fills it by running the
 * plain query. The reader and cache are injected through the constructor and are the handler's
 * only state.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries
{
    public class PhysicalProductCategoriesQueryHandler : IPhysicalProductCategoriesQueryHandler
    {
        private readonly IPhysicalProductCategoriesReader physicalProductCategoriesReader;
        private readonly ICache cache;

        public PhysicalProductCategoriesQueryHandler(IPhysicalProductCategoriesReader physicalProductCategoriesReader, ICache cache)
        {
            this.physicalProductCategoriesReader = physicalProductCategoriesReader;
            this.cache = cache;
        }

        /// <summary>
        /// Direct read with no caching; the cache overload also fills itself from this method.
        /// </summary>
        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default)
        {
            return await physicalProductCategoriesReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default)
        {
            return await physicalProductCategoriesReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // On a miss, the cache runs the factory, which reads through the plain-query overload
            // with the caller's token. Because the key is fixed, every caller shares one cached
            // model built from the plain query, never from a versioned one.
            return await cache.GetOrAddAsync<PhysicalProductCategoriesModel>("physicalproductcategories", () => HandleAsync(new PhysicalProductCategoriesGetQuery(), cancellationToken)).ConfigureAwait(false);
        }
    }
}
