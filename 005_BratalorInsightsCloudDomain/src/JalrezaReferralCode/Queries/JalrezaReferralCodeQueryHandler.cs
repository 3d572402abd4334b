/*
 * Returns the referral code strings from the reader, either by a direct read or through the cache.
 * The cached handler gives the cache a factory that calls the direct handler, so on a miss it runs
 * the same read and yields the same sequence shape. The two query types carry no fields and only
 * select which path runs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Queries
{
    public class JalrezaReferralCodeQueryHandler : IJalrezaReferralCodeQueryHandler
    {
        private readonly IJalrezaReferralCodeReader jalrezaReferralCodeReader;
        private readonly ICache cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeQueryHandler"/> class.
        /// </summary>
        /// <param name="jalrezaReferralCodeReader">Oh sreferralcode reader.</param>
        /// <param name="cache">Cache.</param>
        public JalrezaReferralCodeQueryHandler(IJalrezaReferralCodeReader jalrezaReferralCodeReader, ICache cache)
        {
            this.jalrezaReferralCodeReader = jalrezaReferralCodeReader;
            this.cache = cache;
        }

        /// <summary>
        /// Handle async JalrezaReferralCodeGetAllQuery.
        /// </summary>
        /// <param name="query">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task JalrezaReferralCodeGetAllQuery a string enumerable.</returns>
        public async Task<IEnumerable<string>> HandleAsync(JalrezaReferralCodeGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = await jalrezaReferralCodeReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
            return result;
        }

        public async Task<IEnumerable<string>> HandleAsync(JalrezaReferralCodeGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // The entry sits under one fixed key that does not depend on the query, so every
            // caller of this path uses the same entry. The factory builds a fresh get-all query
            // and passes this call's cancellation token.
            var result = await cache.GetOrAddAsync("ohsreferralcodes", () => HandleAsync(new JalrezaReferralCodeGetAllQuery(), cancellationToken)).ConfigureAwait(false);
            return result;
        }
    }
}
