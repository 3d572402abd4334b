/*
 * Answers reads about Chargify Compass 2 products from three sources: the stored records through
 * the reader, the Compass 2 product catalog through the Compass web client, and a cached
 * name-to-id map. Unpaged reads of either source go through a loop that requests 1000 items per
 * page and follows continuation tokens until one comes back null. The catalog query can subtract
 * ids that already have a stored record. The name lookup builds its map from all stored records.
 * The command handler relies on these reads for its id and duplicate-name checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Compass.WebClient.Domain.Product;
using Bratalor.Compass.WebClient.Domain.Product.Models;
using Bratalor.Compass.WebClient.Domain.Product.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
	public class ChargifyCompass2ProductQueryHandler : IChargifyCompass2ProductQueryHandler
	{
		private readonly IChargifyCompass2ProductReader chargifyCompass2ProductReader;
		private readonly IProductWebClient compassProductWebClient;
		private readonly ICache cache;

        public ChargifyCompass2ProductQueryHandler(
			IChargifyCompass2ProductReader chargifyCompass2ProductReader,
			IProductWebClient compassProductWebClient,
			ICache cache
		)
        {
			this.chargifyCompass2ProductReader = chargifyCompass2ProductReader;
			this.compassProductWebClient = compassProductWebClient;
			this.cache = cache;
		}

		public async Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			return await chargifyCompass2ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// With Paged true, the reader returns one page and its token. Otherwise all pages are
		/// joined into one result whose token is null and whose items are never null.
		/// </summary>
		public async Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken = default)
		{
			PagedResult<ChargifyCompass2ProductModel> result;

			if (query.Paged)
			{
				result = await chargifyCompass2ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
			}
			else
			{
				var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
				result = new PagedResult<ChargifyCompass2ProductModel>()
				{
					ContinuationToken = null,
					Items = items ?? new List<ChargifyCompass2ProductModel>()
				};
			}

			return result;
		}

		/// <summary>
		/// Returns the whole catalog sorted by name. With OnlyUnmapped, ids that also belong to a
		/// stored record are removed. Example: catalog ids A, B and C, with a stored record for B,
		/// give A and C.
		/// </summary>
		public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass2ProductGetAllCompass2Products query, CancellationToken cancellationToken = default)
		{
			// Get all Compass 2 Products
			var compass2Products = await GetAllCompass2ProductsAsync(cancellationToken).ConfigureAwait(false);

			if (query.OnlyUnmapped && compass2Products != null && compass2Products.Any())
			{
				// Get all Compass 2 Products in Chargify
				var chargifyCompass2Products = await GetAllAsync(new(), cancellationToken).ConfigureAwait(false);

				// With no stored records there is nothing to subtract, so the catalog is returned
				// as read.
				if (chargifyCompass2Products != null && chargifyCompass2Products.Any())
				{
					// Extract Ids
					var chargifyCompass2ProductIds = new HashSet<string>(chargifyCompass2Products.Select(c => c.Id));

					// Remove those product ids from Compass 2 Products
					compass2Products = compass2Products.Where(p => !chargifyCompass2ProductIds.Contains(p.Id)).ToList();
				}
			}

			return compass2Products;
		}

		/// <summary>
		/// The same query object is reused, with fresh PageParameters each round, so the token from
		/// the previous page is sent.
		/// </summary>
		private async Task<IEnumerable<ProductResponse>> GetAllCompass2ProductsAsync(CancellationToken cancellationToken = default)
		{
			var compass2ProductGetAllQuery = new ProductGetAllQuery();

			var result = new List<ProductResponse>();

			string continuationToken = null;
			while (true)
			{
				compass2ProductGetAllQuery.PageParameters = new() { ContinuationToken = continuationToken, MaxItemCount = 1000 };

				var pagedResult = await compassProductWebClient.HandleAsync(compass2ProductGetAllQuery, cancellationToken).ConfigureAwait(false);

				if (pagedResult.Items != null && pagedResult.Items.Any())
				{
					result.AddRange(pagedResult.Items);
				}

				// A null token ends the loop, while an empty page that carries a token still
				// continues.
				if (pagedResult.ContinuationToken == null)
				{
					break;
				}
				continuationToken = pagedResult.ContinuationToken;
			}

			// Sorting by name happens once, after all pages are joined.
			result = result.OrderBy(p => p.Name).ToList();

			return result;
		}

		/// <summary>
		/// Forces Paged to true and overwrites PageParameters on the passed query, so the caller's
		/// object is changed. Other fields such as Archived and SearchText stay on the query sent
		/// for each page.
		/// </summary>
		private async Task<IEnumerable<ChargifyCompass2ProductModel>> GetAllAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken)
		{
			query.Paged = true;

			var result = new List<ChargifyCompass2ProductModel>();

			string continuationToken = null;
			while (true)
			{
				query.PageParameters = new() { ContinuationToken = continuationToken, MaxItemCount = 1000 };

				var pagedResult = await chargifyCompass2ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

				if (pagedResult.Items != null && pagedResult.Items.Any())
				{
					result.AddRange(pagedResult.Items);
				}

				if (pagedResult.ContinuationToken == null)
				{
					break;
				}
				continuationToken = pagedResult.ContinuationToken;
			}
			return result;
		}

		/// <summary>
		/// Throws ObjectNotFoundException when no stored name or alias normalizes to the given
		/// name.
		/// </summary>
		public async Task<string> HandleAsync(ChargifyCompass2ProductGetIdByNameFromCacheQuery query, CancellationToken cancellationToken = default)
		{
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            // The map comes from the cache under this fixed key, with GetNameIdDictionaryAsync
            // passed as the factory.
            var nameIdDictionary = await cache.GetOrAddAsync("chargifycompass2products.nameiddictionary", () => GetNameIdDictionaryAsync(cancellationToken)).ConfigureAwait(false);

			// The same full normalization is used when the map is built, so keys and lookups
			// match.
			var normalizedName = StringNormalizer.Normalize(query.Name, StringNormalizerLevelEnum.Full);

			if (!nameIdDictionary.ContainsKey(normalizedName))
			{
				throw new ObjectNotFoundException($"Chargify Compass 2 Product with name (or alias) {query.Name} not found");
			}

			return nameIdDictionary[normalizedName];
		}

		/// <summary>
		/// Maps each product's normalized name and each normalized alias to the product id, so
		/// either one finds the same record. Dictionary.Add throws ArgumentException if two of them
		/// normalize to the same key.
		/// </summary>
		private async Task<Dictionary<string, string>> GetNameIdDictionaryAsync(CancellationToken cancellationToken)
		{
			// Paged = false here is overwritten by GetAllAsync, which reads every page regardless.
			var chargifyCompass2Products = await GetAllAsync(new ChargifyCompass2ProductGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false);

			var nameIdDictionary = new Dictionary<string, string>();
			foreach (var chargifyCompass2Product in chargifyCompass2Products)
			{
				nameIdDictionary.Add(StringNormalizer.Normalize(chargifyCompass2Product.Name, StringNormalizerLevelEnum.Full), chargifyCompass2Product.Id);

				if (chargifyCompass2Product.Aliases != null && chargifyCompass2Product.Aliases.Any())
				{
					foreach (var alias in chargifyCompass2Product.Aliases)
					{
						nameIdDictionary.Add(StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full), chargifyCompass2Product.Id);
					}
				}
			}

			return nameIdDictionary;
		}

	}
}
