/*
 * Answers rate lookups in two ways: by exact day key, which goes straight to the reader, or by
 * timestamp. The timestamp path clamps the date, converts it to a yyyyMMdd key and reads through
 * the cache, whose miss factory calls the by-key path. When that lookup throws
 * ObjectNotFoundException, the add command handler fetches and stores the rate. A still-missing
 * rate is retried one day earlier only when the date is today.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries
{
    public class CurrencyExchangeRateQueryHandler : ICurrencyExchangeRateQueryHandler
    {
        private readonly ICache cache;
        private readonly ICurrencyExchangeRateCommandHandler currencyExchangeRateCommandHandler;
        private readonly ICurrencyExchangeRateReader currencyExchangeRateReader;

        public CurrencyExchangeRateQueryHandler(ICurrencyExchangeRateReader currencyExchangeRateReader, ICache cache, ICurrencyExchangeRateCommandHandler currencyExchangeRateCommandHandler)
        {
            this.cache = cache;
            this.currencyExchangeRateCommandHandler = currencyExchangeRateCommandHandler;
            this.currencyExchangeRateReader = currencyExchangeRateReader;
        }

        /// <summary>
        /// Bypasses the cache, and serves as the cache factory in GetFromCacheAsync.
        /// </summary>
        public async Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await currencyExchangeRateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Mutates the passed query, so the caller sees the clamped and shifted Timestamp
        /// afterwards.
        /// </summary>
        public async Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetWithTimestampQuery query, CancellationToken cancellationToken = default(CancellationToken))
        { 
            CurrencyExchangeRateModel currencyExchangeRate = null;
            DateTime dateTimeUtcNow = DateTime.UtcNow;

            // setting date query into correct range
            if (query.Timestamp.Year < 2020)
            {
                // Any date before 2020 becomes the first day of 2020, whatever its time of day.
                query.Timestamp = new DateTime(2020, 1, 1);
            }
            else if (query.Timestamp.Date > dateTimeUtcNow.Date)
            {
                // A future date becomes today's UTC date at midnight, so the key is never later
                // than today.
                query.Timestamp = dateTimeUtcNow.Date;
            }

            // in the first minutes of the current day setting the date to previous date
            if (query.Timestamp.Date == dateTimeUtcNow.Date && dateTimeUtcNow.Hour == 0 && dateTimeUtcNow.Minute <= 15)
            {
                // Up to 00:15 UTC, today's key is replaced by yesterday's. A request at 00:10 asks
                // for yesterday and one at 00:16 asks for today; because the check is Minute <=
                // 15, 00:15:59 still counts.
                query.Timestamp = dateTimeUtcNow.Date.AddDays(-1);
            }

            // The key uses the same yyyyMMdd form that the add handler parses back into a date.
            string id = query.Timestamp.ToString("yyyyMMdd");

            // Fetching from cache
            try
            {
                currencyExchangeRate = await GetFromCacheAsync(id, query.CurrencyId, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // If missing fetching by cache add request
                try
                {
                    // The identifier carries the day key and the currency, and a null user id is
                    // passed as the creator.
                    currencyExchangeRate = await currencyExchangeRateCommandHandler.HandleAsync(new CurrencyExchangeRateCommand<CurrencyExchangeRateAddRequest>(new CurrencyExchangeRateIdentifier(id, query.CurrencyId), new CurrencyExchangeRateAddRequest(), null), cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // Only today's date falls back one day. After the midnight shift above, the
                    // date is already yesterday, so a second failure for it is rethrown.
                    if (query.Timestamp.Date == dateTimeUtcNow.Date)
                    {
                        query.Timestamp = query.Timestamp.Date.AddDays(-1);
                        // Key and Timestamp both move back one day, so the caller's query also
                        // ends on the earlier date.
                        id = query.Timestamp.ToString("yyyyMMdd");
                        // Fetching from cache
                        try
                        {
                            // A cache miss on the retry goes to the add handler again, and any
                            // exception from that second attempt propagates.
                            currencyExchangeRate = await GetFromCacheAsync(id, query.CurrencyId, cancellationToken)
                                .ConfigureAwait(false);
                        }
                        catch (ObjectNotFoundException)
                        {
                            // If missing fetching by cache add request
                            currencyExchangeRate = await currencyExchangeRateCommandHandler.HandleAsync(new CurrencyExchangeRateCommand<CurrencyExchangeRateAddRequest>(new CurrencyExchangeRateIdentifier(id, query.CurrencyId), new CurrencyExchangeRateAddRequest(), null), cancellationToken).ConfigureAwait(false);
                        }
                    }
                    else
                        throw;
                }
            }

            return currencyExchangeRate;
        }

        private async Task<CurrencyExchangeRateModel> GetFromCacheAsync(string id, string currencyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both parts of the key must be non-empty strings before the cache is touched.
            RequiredStringValidator.Validate(id, nameof(id));
            RequiredStringValidator.Validate(currencyId, nameof(currencyId));
           
            // For currency id C and day key K, the key is currencies.C.currencyexchangerates.K.
            // When the key is absent, the factory runs the by-key query.
            return await cache.GetOrAddAsync("currencies." + currencyId + ".currencyexchangerates." + id, () => this.HandleAsync(new CurrencyExchangeRateGetByIdQuery
            {
                Id = id,
                CurrencyId = currencyId
            }, cancellationToken)).ConfigureAwait(false);
        }
    }
}
