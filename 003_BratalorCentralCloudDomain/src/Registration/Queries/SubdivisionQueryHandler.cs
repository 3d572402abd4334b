/*
 * Serves country subdivision lookups from one cached list of every subdivision, loaded through the
 * subdivision reader under the cache key "subdivisions". The id lookup and the list handler share
 * that list. Lookup by id needs an exact country and id match. The list handler filters by country
 * and optionally by a name compared after trimming, removing diacritics, lowercasing and stripping
 * punctuation. Lookup by name reuses the list handler and takes its first match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Subdivision.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.Registration.Queries
{
    public class SubdivisionQueryHandler : Bratalor.Address.Domain.Subdivision.Queries.ISubdivisionQueryHandler
    {
        private readonly Bratalor.Central.Cloud.Domain.Subdivision.Infrastructure.ISubdivisionReader subdivisionReader;
        private readonly Bratalor.Central.Cloud.Domain.Common.Infrastructure.ICache cache;

        public SubdivisionQueryHandler(Bratalor.Central.Cloud.Domain.Subdivision.Infrastructure.ISubdivisionReader subdivisionReader, Bratalor.Central.Cloud.Domain.Common.Infrastructure.ICache cache)
        {
            this.subdivisionReader = subdivisionReader;
            this.cache = cache;
        }

        public async Task<Bratalor.Address.Domain.Subdivision.Models.SubdivisionModel> HandleAsync(Bratalor.Address.Domain.Subdivision.Queries.SubdivisionGetByIdQuery query, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.CountryId, nameof(query.CountryId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // The first call under this key loads the whole list with that request's cancellation
            // token. Later calls in either handler get the cached list without reading again.
            var subdivisions = await cache.GetOrAddAsync("subdivisions", () => this.subdivisionReader.GetAllAsync(cancellationToken)).ConfigureAwait(false);
            // Country and id use ordinal string equality, so case must match. Two entries with the
            // same pair make SingleOrDefault throw InvalidOperationException.
            var subdivision = subdivisions.SingleOrDefault(s => s.CountryId == query.CountryId && s.Id == query.Id);

            if (subdivision == null)
                throw new ObjectNotFoundException($"Subdivision {query.CountryId}.{query.Id} not found");

            return subdivision;
        }

        /// <summary>
        /// Builds a list query for the country and name and returns the first result, so when
        /// several subdivisions match the cleaned name, list order decides which is returned.
        /// </summary>
        public async Task<Bratalor.Address.Domain.Subdivision.Models.SubdivisionModel> HandleAsync(Bratalor.Address.Domain.Subdivision.Queries.SubdivisionGetByNameQuery query, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.CountryId, nameof(query.CountryId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            var subdivisions = await this.HandleAsync(new Bratalor.Address.Domain.Subdivision.Queries.SubdivisionGetAllQuery()
            {
                Name = query.Name,
                CountryId = query.CountryId
            }, cancellationToken).ConfigureAwait(false);

            if (subdivisions.Items == null || !subdivisions.Items.Any())
            {
                throw new ObjectNotFoundException($"Subdivision { query.Name} not found in country {query.CountryId}");
            }

            return subdivisions.Items.First();
        }

        public async Task<PagedResult<SubdivisionModel>> HandleAsync(SubdivisionGetAllQuery query, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(query.CountryId, nameof(query.CountryId));
            var subdivisions = await cache.GetOrAddAsync("subdivisions", () => this.subdivisionReader.GetAllAsync(cancellationToken)).ConfigureAwait(false);

            // Country matching is exact and case-sensitive, unlike the name filter below.
            subdivisions = subdivisions.Where(s => s.CountryId == query.CountryId).ToList();

            // A null or empty name skips name filtering and returns every subdivision of the
            // country.
            if (!string.IsNullOrEmpty(query.Name))
            {
                subdivisions = this.FilterToName(subdivisions, query.Name);
            }

            return new PagedResult<SubdivisionModel>()
            {
                Items = subdivisions,
                ContinuationToken = null
            };
        }

        /// <summary>
        /// Keeps subdivisions whose cleaned name, cleaned id or any cleaned alternative name equals
        /// the cleaned query. For example, the query "  QUEBEC " cleans to "quebec" and matches a
        /// subdivision named "Québec".
        /// </summary>
        private IEnumerable<SubdivisionModel> FilterToName(IEnumerable<SubdivisionModel> subdivisions, string name)
        {
            // A null or empty input returns a new empty list rather than null.
            if (subdivisions == null || !subdivisions.Any())
                return new System.Collections.Generic.List<SubdivisionModel>();

            string cleanQueryName = Clean(name);

            subdivisions = subdivisions.Where(c => Clean(c.Name) == cleanQueryName || Clean(c.Id) == cleanQueryName || (c.AlternativeNames != null && c.AlternativeNames.Any(n => Clean(n) == cleanQueryName))).ToList();

            return subdivisions;
        }

        private static string RemoveDiacritics(string text)
        {
            // FormD splits an accented letter into its base letter and combining marks, for
            // example é into e and a combining acute accent. The marks are NonSpacingMark
            // characters and are dropped, and FormC recomposes what remains.
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Trims, strips diacritics, lowercases invariantly and drops punctuation, so "St. John's"
        /// becomes "st johns" with its inner space kept. A null argument throws at Trim.
        /// </summary>
        private static string Clean(string geoName)
        {
            geoName = geoName.Trim();
            // Diacritics need to be separated from the letters
            geoName = RemoveDiacritics(geoName).ToLowerInvariant();
            // Remove punctuations
            geoName = new string(geoName.Where(c => !Char.IsPunctuation(c)).ToArray());
            return geoName;
        }
    }
}
