/*
 * Keeps the links between articles and distributor products in step with requests. It creates
 * single links, deletes them, and replaces all links of one distributor product or of one article.
 * The two replace handlers load the current links, derive added and removed ids by set difference,
 * and check every added target in bulk. They then call the create handler once per addition and
 * the remove handler once per removal. Created links get the id
 * "{DistributorId}.{ProductId}..{ArticleId}", and removals rebuild that same string to address
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands
{
	/// <summary>
	/// Handles ArticleProductCommands
	/// </summary>
	public class ArticleProductCommandHandler : IArticleProductCommandHandler
	{
		#region Constructors

        public ArticleProductCommandHandler(
			IArticleProductRepository articleProductRepository, 
			IArticleProductQueryHandler articleProductQueryHandler,
			IDistributorProductReader distributorProductReader, 
			IArticleReader articleReader)
        {
            this.articleProductRepository = articleProductRepository;
            this.articleProductQueryHandler = articleProductQueryHandler;
		    this.distributorProductReader = distributorProductReader;
		    this.articleReader = articleReader;
        }

		#endregion

		#region IArticleProductCommandHandler

		/// <summary>
		/// Handle ArticleProductCreateRequest
		/// </summary>
        public async Task<Models.ArticleProductModel> HandleAsync(ArticleProductCommand<ArticleProductCreateRequest> command, System.Threading.CancellationToken cancellationToken = default)
        {						
            // Bulk handlers validate their targets in one pass and set IsValidationCompleted, so
            // this skips the per-item reads; a direct caller leaving it false gets both checks
            // before insertion.
            if (!command.Request.IsValidationCompleted)
            {				
				await ValidateArticleAsync(command.Request.ArticleId, cancellationToken).ConfigureAwait(false);
				await ValidateDistributorProductsAsync(command.Request.DistributorId, command.Request.ProductId, cancellationToken).ConfigureAwait(false);
            }

            // Overwrites the caller's identifier with the composite key. For distributor d1,
            // product p7 and article a3 the id becomes "d1.p7..a3". Both remove paths build this
            // same string, so the format must stay in step with them.
            command.Identifier.Id = $"{command.Request.DistributorId}.{command.Request.ProductId}..{command.Request.ArticleId}";
            var aggregate = new ArticleProductAggregate(command.Identifier, command.Request);
            return await articleProductRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

		/// <summary>
		/// Handle ArticleProductRemoveRequest
		/// </summary>
		public async Task HandleAsync(ArticleProductCommand<ArticleProductRemoveRequest> command, System.Threading.CancellationToken cancellationToken = default)
		{
            // The remove request carries no data, so the id already set on the identifier alone
            // decides which link is deleted.
            await articleProductRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
		}

		private async Task ValidateArticleAsync(string requestArticleId, System.Threading.CancellationToken cancellationToken = default)
		{
            
            await articleReader.HandleAsync(new ArticleGetByIdQuery
            {
                Id = requestArticleId
            }, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Confirms that every given distributor product exists and throws ObjectNotFoundException
		/// for the first missing one; a null or empty sequence passes with no read.
		/// </summary>
		private async Task ValidateDistributorProductIdsAsync(IEnumerable<DistributorProductIdentifier> identifiers, System.Threading.CancellationToken cancellationToken = default)
		{
			if (identifiers == null || !identifiers.Any())
			{
				return;
			}

			// The query takes a single DistributorId, so ids are grouped by distributor and each
			// group is queried separately.
			var chunkedIdentifierGroupings = identifiers.GroupBy(i => i.DistributorId);

			foreach (var group in chunkedIdentifierGroupings)
			{
				var ids = group.Select(i => i.Id).ToList();
				// Ids go through Chunker.ChunkBy with size 100, and each resulting chunk becomes
				// its own Ids filter, with its own token and found-id set.
				var chunkedIds = Chunker.ChunkBy(ids, 100);
				foreach (var chunk in chunkedIds)
				{
					string continuationToken = null;
					var idHashSet = new HashSet<string>();
					// Pages are fetched until the continuation token comes back null. A page with
					// null or no items adds nothing, but paging still continues.
					do
					{
						var result = await distributorProductReader.HandleAsync(
							new DistributorProductGetAllQuery
							{
								DistributorId = group.Key,
								Ids = chunk,
								PageParameters = new PageParametersModel
								{
									ContinuationToken = continuationToken,
									MaxItemCount = 1000
								}
							}, cancellationToken).ConfigureAwait(false);

						if (result.Items != null && result.Items.Any())
						{
							idHashSet.UnionWith(result.Items.Select(i => i.Id));
						}
						continuationToken = result.ContinuationToken;
					} while (continuationToken != null);

					// Each requested id must have come back in some page. Example: chunk [p1, p2]
					// with only p1 returned throws "Distributor Product d1.p2 not found".
					foreach (var id in chunk)
					{
						if (!idHashSet.Contains(id))
						{
							throw new ObjectNotFoundException($"Distributor Product {group.Key}.{id} not found");
						}
					}
				}
			}
		}

		/// <summary>
		/// Handle ArticleProductChangeDistributorProductArticlesRequest
		/// </summary>

		public async Task HandleAsync(ArticleProductCommand<ArticleProductChangeDistributorProductArticlesRequest> command, System.Threading.CancellationToken cancellationToken = default)		
		{
			RequiredStringValidator.Validate(command.Request.DistributorId, nameof(command.Request.DistributorId));
			RequiredStringValidator.Validate(command.Request.ProductId, nameof(command.Request.ProductId));			
			
			await ValidateDistributorProductsAsync(command.Request.DistributorId, command.Request.ProductId, cancellationToken).ConfigureAwait(false);			
			// Paged = false requests every link of this distributor product. A null Items makes
			// existingArticleIds null, which is then treated as no links.
			var articleProducts = (await articleProductQueryHandler.HandleAsync(new ArticleProductGetAllQuery { DistributorId = command.Request.DistributorId, ProductId = command.Request.ProductId, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
			var existingArticleIds = articleProducts?.Select(v => v.ArticleId).ToList();

			// Entry checks run only for a non-empty list. A null or empty ArticleIds skips them
			// and later causes every existing link to be removed.
			if (command.Request.ArticleIds != null && command.Request.ArticleIds.Any())
			{
				if (command.Request.ArticleIds.Any(string.IsNullOrEmpty))
				{
					throw new InvalidOperationException("ArticleIds entries cannot be empty");
				}

				// [a1, a1, a2] gives a distinct count of 2 against 3 entries and throws.
				if (command.Request.ArticleIds.Distinct().Count() != command.Request.ArticleIds.Count())
				{
					throw new InvalidOperationException("ArticleIds must be unique");
				}
			}
			
			// Each side is copied twice so that each ExceptWith mutates its own set while the
			// other difference still reads an untouched original.
			var inputArticleIds = command.Request.ArticleIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.ArticleIds);
			var existingIds = existingArticleIds == null ? new HashSet<string>() : new HashSet<string>(existingArticleIds);
			var removedIds = existingArticleIds == null ? new HashSet<string>() : new HashSet<string>(existingArticleIds);
			var newIds = command.Request.ArticleIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.ArticleIds);
			
			// Example: existing {a1, a2} and requested {a2, a3} leave {a3} to add and {a1} to
			// remove, while a2 is untouched.
			inputArticleIds.ExceptWith(existingIds);
			removedIds.ExceptWith(newIds);

			if (inputArticleIds.Any())
			{
				await ValidateArticleIdsAsync(inputArticleIds, cancellationToken).ConfigureAwait(false);
								
				foreach (var articleId in inputArticleIds)
				{
					// IsValidationCompleted is true because the distributor product and the new
					// articles were checked above. An exception here stops the loop before any
					// removal runs.
					await HandleAsync(
						new ArticleProductCommand<ArticleProductCreateRequest>(
							new ArticleProductIdentifier(),
							new ArticleProductCreateRequest
							{
								DistributorId = command.Request.DistributorId,
								ProductId = command.Request.ProductId,
								ArticleId = articleId,
								IsValidationCompleted = true
							},
							command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
				}
			}

			if (removedIds.Any())
			{
				foreach (var articleId in removedIds)
				{
					var removeCommand = new ArticleProductCommand<ArticleProductRemoveRequest>(new ArticleProductIdentifier(), new ArticleProductRemoveRequest(), command.CreatedByUserId);
					// Rebuilds the create-format id, e.g. "d1.p7..a1", so the delete hits the link
					// made for that article.
					removeCommand.Identifier.Id = $"{command.Request.DistributorId}.{command.Request.ProductId}..{articleId}";
					await HandleAsync(removeCommand, cancellationToken).ConfigureAwait(false);
				}
			}
			
		}

		/// <summary>
		/// The product read's result is discarded, so only an exception from the reader rejects the
		/// pair.
		/// </summary>
		private async Task ValidateDistributorProductsAsync(string distributorId, string productId, System.Threading.CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(distributorId, nameof(distributorId));
			RequiredStringValidator.Validate(productId, nameof(productId));
			
			await distributorProductReader.HandleAsync(new DistributorProductGetByIdQuery
			{
				DistributorId = distributorId,
				Id = productId
			}, cancellationToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Uses the same chunk-and-page scheme as the distributor product check, without grouping.
		/// The first id absent from every page throws ObjectNotFoundException naming that article.
		/// </summary>
		private async Task ValidateArticleIdsAsync(IEnumerable<string> articleIds, System.Threading.CancellationToken cancellationToken)
		{
			var chunkedIds = Chunker.ChunkBy(articleIds, 100);
			foreach (var chunk in chunkedIds)
			{
				string continuationToken = null;
				var idHashSet = new HashSet<string>();
				do
				{
					var result = await articleReader.HandleAsync(
						new ArticleGetAllQuery
						{
							Ids = chunk,
							PageParameters = new PageParametersModel
							{
								ContinuationToken = continuationToken,
								MaxItemCount = 1000
							}
						}, cancellationToken).ConfigureAwait(false);

					if (result.Items != null && result.Items.Any())
					{
						idHashSet.UnionWith(result.Items.Select(i => i.Id));
					}
					continuationToken = result.ContinuationToken;
				} while (continuationToken != null);

				foreach (var id in chunk)
				{
					if (!idHashSet.Contains(id))
					{
						throw new ObjectNotFoundException($"Article {id} not found");
					}
				}
			}
		}


		/// <summary>
		/// Handle ArticleProductChangeArticleDistributorProductsRequest
		/// </summary>
		public async Task HandleAsync(ArticleProductCommand<ArticleProductChangeArticleDistributorProductsRequest> command, System.Threading.CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(command.Request.ArticleId, nameof(command.Request.ArticleId));
		    await ValidateArticleAsync(command.Request.ArticleId, cancellationToken).ConfigureAwait(false);
			var existing = (await articleProductQueryHandler.HandleAsync(new ArticleProductGetAllQuery { ArticleId = command.Request.ArticleId, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
            // Existing links are keyed as "{DistributorId}.{ProductId}" so they compare directly
            // with the request's ProductIds strings.
            var existingArticleProductIds = existing?.Select(ap => $"{ap.DistributorId}.{ap.ProductId}").ToList();			
			var newArticleProductIds = command.Request.ProductIds?.ToList();
			// [d1.p7, d1.p7] gives 1 distinct entry against 2 and throws.
			if (command.Request.ProductIds != null && command.Request.ProductIds.Any() && command.Request.ProductIds.Distinct().Count() != command.Request.ProductIds.Count())
			{
				throw new InvalidOperationException("DistributorProducts must be unique");
			}

			var newIds = command.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(newArticleProductIds);
			var existingIds = existingArticleProductIds == null ? new HashSet<string>() : new HashSet<string>(existingArticleProductIds);

			var removedIds = existingArticleProductIds == null ? new HashSet<string>() : new HashSet<string>(existingArticleProductIds);
			var inputIds = command.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(newArticleProductIds);

			// Example: existing {d1.p7, d2.p1} and requested {d1.p7, d3.p4} leave {d3.p4} to add
			// and {d2.p1} to remove. A null ProductIds empties both input sets, so every existing
			// link is removed.
			newIds.ExceptWith(existingIds);
			removedIds.ExceptWith(inputIds);

			if (newIds.Any())
			{
				// Splits each added key on '.', so "d3.p4" becomes ("d3", "p4"), while "d3" or
				// "d3.p.4" throws. The Select is lazy, so this runs during the validation call and
				// again in the foreach below.
				var addedDistributorProductIdentifiers = newIds.Select(productId =>
				{
					RequiredStringValidator.Validate(productId, "ProductId");
					var parts = productId.Split('.');
					if (parts.Length != 2)
					{
						throw new InvalidOperationException($"ProductId {productId} must have two parts");
					}

					return new DistributorProductIdentifier(parts[0], parts[1]);
				});
				// All added products are confirmed before the first create, so one missing product
				// aborts the change with nothing written.
				await ValidateDistributorProductIdsAsync(addedDistributorProductIdentifiers, cancellationToken).ConfigureAwait(false);
			    foreach (var identifier in addedDistributorProductIdentifiers)
			    {
			        // Per-item checks are skipped through IsValidationCompleted = true, and
			        // removals start only after every create has finished.
			        await HandleAsync(
			            new ArticleProductCommand<ArticleProductCreateRequest>(
			                new ArticleProductIdentifier(),
			                new ArticleProductCreateRequest
			                {
			                    DistributorId = identifier.DistributorId,
			                    ProductId = identifier.Id,
			                    ArticleId = command.Request.ArticleId,
			                    IsValidationCompleted = true
			                },
			                command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
			    }
					
			}

			if (removedIds.Any())
			{
				foreach (var productId in removedIds)
				{
                    // Removed keys come from existing links built as
                    // "{DistributorId}.{ProductId}", so the split restores both parts.
                    var splitValues = productId.Split('.');
				    string distributorId = splitValues[0];
				    string productCodeId = splitValues[1];
					var removeCommand = new ArticleProductCommand<ArticleProductRemoveRequest>(new ArticleProductIdentifier(), new ArticleProductRemoveRequest(), command.CreatedByUserId);
					// Rebuilds the create-format id, e.g. "d2.p1..a3", to delete the link between
					// that product and this article.
					removeCommand.Identifier.Id = $"{distributorId}.{productCodeId}..{command.Request.ArticleId}";
				    await HandleAsync(removeCommand, cancellationToken).ConfigureAwait(false);
				}
			}
		}		

		#endregion

        #region Fields

		/// <summary>
		/// The readers and the query handler serve only validation and lookups, while the
		/// repository performs every insert and delete.
		/// </summary>
		private readonly IArticleProductRepository articleProductRepository;
		private readonly IArticleProductQueryHandler articleProductQueryHandler;
        private readonly IDistributorProductReader distributorProductReader;
	    private readonly IArticleReader articleReader;

        #endregion
    }
}
