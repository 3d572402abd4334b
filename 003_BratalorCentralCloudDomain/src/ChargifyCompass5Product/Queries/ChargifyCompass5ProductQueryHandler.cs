/*
 * Answers Compass 5 product queries. Single and paged reads go straight to the reader. Unpaged
 * reads, the Pro product list and the name lookup gather every page by following continuation
 * tokens, 1000 items at a time. Pro products come from the Pro web client and can be limited to
 * those not yet used as Compass 5 product ids. The name lookup builds a dictionary from normalized
 * names and aliases to ids once per cache entry and answers from it afterwards.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Infrastructure;
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
	using Bratalor.Central.Cloud.Domain.Common;
	using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
	using Bratalor.Central.Cloud.Domain.Common.Models;
	using ZettaVision.CloudCore.Domain;
	using ZettaVision.CloudCore.Domain.Exceptions;
	using ZettaVision.CloudCore.Domain.Models;
	using Bratalor.Pro.WebClient.Domain.Product;
	using Bratalor.Pro.WebClient.Domain.Product.Models;
	using Bratalor.Pro.WebClient.Domain.Product.Queries;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	public class ChargifyCompass5ProductQueryHandler : IChargifyCompass5ProductQueryHandler
	{
		private readonly IChargifyCompass5ProductReader chargifyCompass5ProductReader;
		private readonly IProductWebClient proProductWebClient;
		/// <summary>
		/// Holds the name-to-id dictionary under a fixed key; it is filled when a lookup finds no
		/// entry.
		/// </summary>
		private readonly ICache cache;

		public ChargifyCompass5ProductQueryHandler(IChargifyCompass5ProductReader chargifyCompass5ProductReader , IProductWebClient proProductWebClient, ICache cache)
		{
			this.chargifyCompass5ProductReader = chargifyCompass5ProductReader;
			this.proProductWebClient = proProductWebClient;
			this.cache = cache;
		}

		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			var chargifyCompass5Product = await this.chargifyCompass5ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
			return chargifyCompass5Product;
		}

		/// <summary>
		/// Paged queries return the reader's page as is. Unpaged ones collect everything and wrap
		/// it in a PagedResult with no continuation token and Items that is never null. Along the
		/// way, GetAllAsync sets the caller's query.Paged to true and overwrites its
		/// PageParameters.
		/// </summary>
		public async Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken = default)
		{
			if (query.Paged)
			{
				var chargifyCompass5Products = await this.chargifyCompass5ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
				return chargifyCompass5Products;
			}

			var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
			var pagedResult = new PagedResult<ChargifyCompass5ProductModel>
			{
				ContinuationToken = null,
				Items = items ?? new List<ChargifyCompass5ProductModel>(),
			};

			return pagedResult;
		}

		/// <summary>
		/// Returns all Pro products sorted by name. With OnlyUnmapped, every product whose Id
		/// equals the Id of a stored Compass 5 product is removed. Example: Pro ids P1, P2 and P3
		/// with Compass 5 products P2 and P3 give only P1. If no Compass 5 products exist, the full
		/// list is returned.
		/// </summary>
		public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass5ProductGetAllProProducts query, CancellationToken cancellationToken = default)
		{
			var proProducts = await this.GetAllProProductsAsync(cancellationToken).ConfigureAwait(false);

			if (query.OnlyUnmapped && proProducts != null && proProducts.Any())
			{
				// A fresh default query is used; GetAllAsync pages through it whatever its Paged
				// default.
				var chargifyCompass5Products = await this.GetAllAsync(new ChargifyCompass5ProductGetAllQuery(), cancellationToken).ConfigureAwait(false);

				if (chargifyCompass5Products != null && chargifyCompass5Products.Any())
				{
					var ids = new HashSet<string>(chargifyCompass5Products.Select(c => c.Id));
					proProducts = proProducts.Where(p => !ids.Contains(p.Id)).ToList();
				}
			}

			return proProducts;
		}

		/// <summary>
		/// Keeps one query object and replaces its PageParameters each round, carrying the
		/// continuation token from the previous response. Example: pages of 1000, 1000 and 250
		/// items, the last with a null token, yield 2250 products, which are then sorted by Name. A
		/// page with null or no Items adds nothing, but the loop still advances when a token is
		/// present.
		/// </summary>
		private async Task<IEnumerable<ProductResponse>> GetAllProProductsAsync(CancellationToken cancellationToken = default)
		{
			var productQuery = new ProductGetAllQuery();
			var allProducts = new List<ProductResponse>();
			string continuationToken = null;
			while (true)
			{
				productQuery.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
				var result = await this.proProductWebClient.HandleAsync(productQuery, cancellationToken).ConfigureAwait(false);
				if (result.Items != null && result.Items.Any())
				{
					allProducts.AddRange(result.Items);
				}

				// Only a null token ends the loop.
				if (result.ContinuationToken == null)
				{
					break;
				}
				else
				{
					continuationToken = result.ContinuationToken;
				}
			}

			allProducts = allProducts.OrderBy(p => p.Name).ToList();
			return allProducts;
		}

		/// <summary>
		/// Runs the same paging loop as GetAllProProductsAsync, but against the reader and without
		/// sorting. It forces query.Paged to true so the reader returns pages, and it writes
		/// PageParameters onto the caller's object, so callers cannot rely on those fields
		/// afterwards.
		/// </summary>
		private async Task<IEnumerable<ChargifyCompass5ProductModel>> GetAllAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken)
		{
			query.Paged = true;
			var allProducts = new List<ChargifyCompass5ProductModel>();
			string continuationToken = null;
			while (true)
			{
				query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
				var result = await this.chargifyCompass5ProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
				if (result.Items != null && result.Items.Any())
				{
					allProducts.AddRange(result.Items);
				}

				if (result.ContinuationToken == null)
				{
					break;
				}
				else
				{
					continuationToken = result.ContinuationToken;
				}
			}

			return allProducts;
		}

		/// <summary>
		/// Name is required. The normalized name is looked up in the cached dictionary, and a miss
		/// throws ObjectNotFoundException that mentions the original name. Products added or
		/// renamed after the dictionary was built are not seen while that cached entry keeps being
		/// returned.
		/// </summary>
		public async Task<string> HandleAsync(ChargifyCompass5ProductGetIdByNameFromCacheQuery query, CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(query.Name, nameof(query.Name));

			// The factory runs only when the cache has no entry for this key, and it captures this
			// call's cancellation token.
			var dictionary = await this.cache.GetOrAddAsync(
				"chargifycompass5products.nameiddictionary",
				() => this.GetNameIdDictionaryAsync(cancellationToken)).ConfigureAwait(false);

			var normalizedName = StringNormalizer.Normalize(query.Name, StringNormalizerLevelEnum.Full);
			if (!dictionary.ContainsKey(normalizedName))
			{
				throw new ObjectNotFoundException($"Chargify Compass 5 Product with name (or alias) {query.Name} not found");
			}

			return dictionary[normalizedName];
		}

		/// <summary>
		/// Maps each product's normalized name and each of its normalized aliases to the product's
		/// id. Dictionary.Add throws on a repeated key, so any two names or aliases that normalize
		/// to the same string make the whole build fail. The command handler's name check keeps new
		/// names clear of existing ones.
		/// </summary>
		private async Task<Dictionary<string, string>> GetNameIdDictionaryAsync(CancellationToken cancellationToken)
		{
			var chargifyCompass5Products = await this.GetAllAsync(new ChargifyCompass5ProductGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false);

			var dictionary = new Dictionary<string, string>();
			foreach (var chargifyCompass5Product in chargifyCompass5Products)
			{
				dictionary.Add(StringNormalizer.Normalize(chargifyCompass5Product.Name, StringNormalizerLevelEnum.Full), chargifyCompass5Product.Id);
				if (chargifyCompass5Product.Aliases != null && chargifyCompass5Product.Aliases.Any())
				{
					foreach (var alias in chargifyCompass5Product.Aliases)
					{
						dictionary.Add(StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full), chargifyCompass5Product.Id);
					}
				}
			}

			return dictionary;
		}
	}
}
