/*
 * Answers contraindication queries by reading ContraindicationModel records through the
 * contraindication reader and, for the item and question-result views, filling in names, types and
 * archived flags from the distributor, distributor product, virtual item, question and question
 * option readers. Unpaged list requests go through GetAllAsync, which splits the question-result
 * and withheld-item filters into chunks of 100, queries each chunk combination and follows
 * continuation tokens until none is returned. Related records are fetched in batches of 400 ids
 * per reader call, again following continuation tokens, and are then indexed in dictionaries by id
 * or by a rebuilt path key. Any contraindication whose related record cannot be matched raises
 * ObjectNotFoundException, and each returned page is sorted by display name. The only shared state
 * is the set of readonly readers supplied to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
	public class ContraindicationQueryHandler : IContraindicationQueryHandler
	{
		/// <summary>
		/// Each reader below is set once in the constructor and is only read afterwards; every
		/// query path in this class goes through one of them.
		/// </summary>
		private readonly IDistributorProductReader distributorProductReader;

		private readonly IVirtualItemReader virtualItemReader;

		private readonly IDistributorReader distributorReader;

		private readonly IQuestionReader questionReader;

		private readonly IQuestionOptionReader questionOptionReader;

		private readonly IContraindicationReader contraindicationReader;

		/// <summary>Initializes a new instance of the <see cref="ContraindicationQueryHandler" /> class.</summary>
		/// <param name="contraindicationReader">The Contraindication reader.</param>
		/// <param name="distributorProductReader">The DistributorProduct reader.</param>
		/// <param name="virtualItemReader">The VirtualItem reader.</param>
		/// <param name="distributorReader">The Distributor reader.</param>
		/// <param name="questionReader">The Question reader.</param>
		/// <param name="questionOptionReader">The QuestionOption reader.</param>
		public ContraindicationQueryHandler(
			IContraindicationReader contraindicationReader,
			IDistributorProductReader distributorProductReader,
			IVirtualItemReader virtualItemReader,
			IDistributorReader distributorReader,
			IQuestionReader questionReader,
			IQuestionOptionReader questionOptionReader)
		{
			this.distributorProductReader = distributorProductReader;
			this.virtualItemReader = virtualItemReader;
			this.distributorReader = distributorReader;
			this.questionReader = questionReader;
			this.questionOptionReader = questionOptionReader;
			this.contraindicationReader = contraindicationReader;
		}

		/// <inheritdoc />
		public async Task<ContraindicationModel> HandleAsync(
			ContraindicationGetByIdQuery query,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			// Passes the query straight to the contraindication reader; nothing is enriched or
			// checked here.
			return await contraindicationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		/// <inheritdoc />
		public async Task<PagedResult<ContraindicationModel>> HandleAsync(
			ContraindicationGetAllQuery query,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			// A paged request returns exactly one page from the reader, with its continuation
			// token. Any other request drains every page through GetAllAsync, so the caller gets
			// the full set in one result.
			if (query.Paged)
			{
				return await contraindicationReader
							 .HandleAsync(
								 query,
								 cancellationToken)
							 .ConfigureAwait(false);
			}

			IEnumerable<ContraindicationModel> items =
				await GetAllAsync(
					query,
					cancellationToken)
					.ConfigureAwait(false);

			// An unpaged result is always complete, so its continuation token is null. Items is
			// never null, even if GetAllAsync had returned null.
			return new PagedResult<ContraindicationModel>
			{
				ContinuationToken = null,
				Items = items ?? new List<ContraindicationModel>()
			};
		}

		/// <inheritdoc />
		public async Task<PagedResult<ContraindicationItemModel>> HandleAsync(
			ContraindicationGetItemsQuery query,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			query.QuestionId.Validate("QuestionId");
			query.Result.Validate("Result");

			// Reuses the list handler above, so Paged decides whether only one page or every
			// matching record is enriched. The token of that base page is passed back unchanged in
			// every return below.
			PagedResult<ContraindicationModel> baseResult = await HandleAsync(
				new ContraindicationGetAllQuery
				{
					QuestionId = query.QuestionId,
					Result = query.Result,
					Paged = query.Paged,
					PageParameters = query.PageParameters
				},
				cancellationToken).ConfigureAwait(false);

			// Returns an empty list rather than null, keeping the base token so a caller paging
			// through results can still continue.
			if (baseResult.Items == null || !baseResult.Items.Any())
			{
				return new PagedResult<ContraindicationItemModel>
				{
					ContinuationToken = baseResult.ContinuationToken,
					Items = new List<ContraindicationItemModel>()
				};
			}

			// Each WithheldItemId is parsed and the items are grouped by the runtime class name of
			// the parsed identifier. GroupBy buffers the new ContraindicationItemModel objects
			// when the loop starts, so the objects filled in by the update methods are the same
			// ones later added to the result.
			IEnumerable<IGrouping<string, ContraindicationItemModel>> groups = baseResult.Items
				.Select(
					v => new ContraindicationItemModel
					{
						Id = v.WithheldItemId
					})
				.GroupBy(
					vi => ContraindicationItemIdParser.Parse(
						vi.Id)
					.GetType()
					.Name);

			List<ContraindicationItemModel> items = new List<ContraindicationItemModel>();
			foreach (IGrouping<string, ContraindicationItemModel> group in groups)
			{
				// Only these two identifier classes are handled; a WithheldItemId that parses to
				// any other class stops the whole query with InvalidOperationException.
				if (group.Key == "DistributorProductIdentifier")
				{
					await UpdateDistributorProductsAsync(group, cancellationToken).ConfigureAwait(false);
				}
				else if (group.Key == "VirtualItemIdentifier")
				{
					await UpdateVirtualItemsAsync(group, cancellationToken).ConfigureAwait(false);
				}
				else
				{
					throw new InvalidOperationException(
						"Unknown type for Contraindication Item " + group.Key);
				}

				// Adds the group after its update call, so every item already carries its Name,
				// Type and Archived values.
				items.AddRange(group);
			}

			// Sorting covers only the items on this page, not the order across pages.
			items = items.OrderBy(v => v.Name).ToList();
			return new PagedResult<ContraindicationItemModel>
			{
				ContinuationToken = baseResult.ContinuationToken,
				Items = items
			};
		}

		/// <inheritdoc />
		public async Task<PagedResult<ContraindicationQuestionResultModel>> HandleAsync(
			ContraindicationGetContraindicationQuestionResultsQuery query,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			query.WithheldItemId.Validate("WithheldItemId");

			PagedResult<ContraindicationModel> baseResult = await HandleAsync(
				new ContraindicationGetAllQuery
				{
					WithheldItemId = query.WithheldItemId,
					Paged = query.Paged,
					PageParameters = query.PageParameters
				},
				cancellationToken).ConfigureAwait(false);

			// Same empty-result handling as the items query: an empty list with the base page's
			// token.
			if (baseResult.Items == null || !baseResult.Items.Any())
			{
				return new PagedResult<ContraindicationQuestionResultModel>
				{
					ContinuationToken = baseResult.ContinuationToken,
					Items = new List<ContraindicationQuestionResultModel>()
				};
			}

			// Each contraindication yields one QuestionId and Result pair; the names are filled in
			// by the two loops below.
			List<ContraindicationQuestionResultModel> items = baseResult.Items
				.Select(
					v => new ContraindicationQuestionResultModel
					{
						QuestionId = v.QuestionId,
						Result = v.Result
					})
				.ToList();
			// GetAllQuestionsAsync returns null when no question is found, so the dictionary falls
			// back to empty and the first loop then throws for the first item.
			IEnumerable<QuestionModel> questions =
				await GetAllQuestionsAsync(
					items.Select(c => c.QuestionId),
					cancellationToken).ConfigureAwait(false);

			// ToDictionary throws ArgumentException if the question reader returns two questions
			// with the same Id.
			Dictionary<string, QuestionModel> questionDictionary =
				questions?.ToDictionary(q => q.Id) ?? new Dictionary<string, QuestionModel>();

			HashSet<string> questionOptionIds = new HashSet<string>();
			foreach (ContraindicationQuestionResultModel item in items)
			{
				if (!questionDictionary.ContainsKey(item.QuestionId))
				{
					throw new ObjectNotFoundException("Question " + item.QuestionId + " not found");
				}

				QuestionModel question = questionDictionary[item.QuestionId];
				item.QuestionName = question.Name;
				item.QuestionArchived = question.Archived;
				// For single and multi select questions the Result holds a question option id
				// whose Name becomes ResultName. For any other question type the stored Result is
				// itself the display value.
				if (question.Type == QuestionTypeEnum.MultiSelect ||
					question.Type == QuestionTypeEnum.SingleSelect)
				{
					questionOptionIds.Add(item.Result);
				}
				else
				{
					item.ResultName = item.Result;
				}
			}

			// Options are requested for every item's Result, including results of non-select
			// questions; only select-type items must find a match in the dictionary below.
			IEnumerable<QuestionOptionModel> questionOptions =
				await GetAllQuestionOptionsAsync(
					items.Select(c => c.Result),
					cancellationToken).ConfigureAwait(false);

			Dictionary<string, QuestionOptionModel> questionOptionDictionary = questionOptions?.ToDictionary(q => q.Id) ??
																			  new Dictionary<string, QuestionOptionModel>();
			foreach (ContraindicationQuestionResultModel item in items)
			{
				if (!questionDictionary.ContainsKey(item.QuestionId))
				{
					throw new ObjectNotFoundException("Question " + item.QuestionId + " not found");
				}

				QuestionModel question = questionDictionary[item.QuestionId];

				if (question.Type == QuestionTypeEnum.MultiSelect ||
					question.Type == QuestionTypeEnum.SingleSelect)
				{
					// A select-type result whose option id is not returned by the option reader
					// stops the query with ObjectNotFoundException.
					if (!questionOptionDictionary.ContainsKey(item.Result))
					{
						throw new ObjectNotFoundException("Question Option " + item.Result + " not found");
					}

					QuestionOptionModel questionOption = questionOptionDictionary[item.Result];
					item.ResultName = questionOption.Name;
				}
			}

			// Example: results (Age, 30) and (Allergy, Latex) sort with Age first; items with the
			// same QuestionName are ordered by ResultName.
			items = items.OrderBy(v => v.QuestionName).ThenBy(v => v.ResultName).ToList();
			return new PagedResult<ContraindicationQuestionResultModel>
			{
				ContinuationToken = baseResult.ContinuationToken,
				Items = items
			};
		}

		/// <inheritdoc />
		public async Task<IEnumerable<QuestionModel>> GetAllQuestionsAsync(
			IEnumerable<string> questionIds,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			// Returns null, not an empty list, both for null or empty input and when nothing is
			// found; callers must null-check the result.
			if (questionIds == null || !questionIds.Any())
			{
				return null;
			}

			// Duplicates are removed before chunking, so 900 references to 450 distinct questions
			// need two batches of 400 and 50 rather than three.
			questionIds = questionIds.Distinct().ToList();
			List<QuestionModel> items = new List<QuestionModel>();
			// Each batch is read page by page: the token from one call is sent with the next until
			// the reader returns null. Example: a batch returned as two pages takes two calls.
			foreach (IEnumerable<string> chunk in Chunker.ChunkBy(questionIds, 400))
			{
				string continuationToken = null;
				do
				{
					PagedResult<QuestionModel> result =
						await questionReader.HandleAsync(
							new QuestionGetAllQuery
							{
								Ids = chunk,
								PageParameters = new PageParametersModel
								{
									ContinuationToken = continuationToken
								}
							},
							cancellationToken).ConfigureAwait(false);

					if (result.Items != null && result.Items.Any())
					{
						items.AddRange(result.Items);
					}

					continuationToken = result.ContinuationToken;
				} while (continuationToken != null);
			}

			if (items == null || !items.Any())
			{
				return null;
			}

			return items;
		}

		/// <inheritdoc />
		public async Task<IEnumerable<QuestionOptionModel>> GetAllQuestionOptionsAsync(
			IEnumerable<string> questionOptionIds,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			// Same contract as GetAllQuestionsAsync: null for null or empty input and for no
			// matches.
			if (questionOptionIds == null || !questionOptionIds.Any())
			{
				return null;
			}

			// Deduplicating here lets many items sharing the same option id cost one lookup.
			questionOptionIds = questionOptionIds.Distinct().ToList();

			List<QuestionOptionModel> items = new List<QuestionOptionModel>();
			// Same batching and token loop as the question lookup, against the question option
			// reader.
			foreach (IEnumerable<string> chunk in Chunker.ChunkBy(questionOptionIds, 400))
			{
				string continuationToken = null;
				do
				{
					PagedResult<QuestionOptionModel> result =
						await questionOptionReader.HandleAsync(
							new QuestionOptionGetAllQuery
							{
								Ids = chunk,
								PageParameters = new PageParametersModel
								{
									ContinuationToken = continuationToken
								}
							},
							cancellationToken).ConfigureAwait(false);

					if (result.Items != null && result.Items.Any())
					{
						items.AddRange(result.Items);
					}

					continuationToken = result.ContinuationToken;
				} while (continuationToken != null);
			}

			if (items == null || !items.Any())
			{
				return null;
			}

			return items;
		}

		/// <summary>
		/// Fills in display data for items whose id parsed to a DistributorProductIdentifier.
		/// Distributors and products are each fetched in bulk before the loop, so the loop does
		/// dictionary lookups only.
		/// </summary>
		private async Task UpdateDistributorProductsAsync(
			IEnumerable<ContraindicationItemModel> contraindicationItems,
			CancellationToken cancellationToken = default)
		{
			// The cast holds because the caller groups only DistributorProductIdentifier items
			// into this method. The Select is lazy, so the ids are parsed again each time the
			// sequence is enumerated below.
			IEnumerable<DistributorProductIdentifier> distributorProductIdentifiers =
				contraindicationItems.Select(
					vi => (DistributorProductIdentifier)ContraindicationItemIdParser.Parse(vi.Id));

			// Each distributor is requested once, however many of its products appear among the
			// items.
			IEnumerable<Distributor.Models.DistributorModel> distributors =
				await GetAllDistributorsAsync(
					distributorProductIdentifiers?.Select(
						i => i.DistributorId).Distinct().ToList(),
					cancellationToken).ConfigureAwait(false);

			Dictionary<string, DistributorModel> distributorDictionary =
				distributors.ToDictionary(p => p.Id);

			// Products are keyed by a path rebuilt from DistributorId and Id, which must equal the
			// item's WithheldItemId text exactly for the lookup below to succeed. Example: product
			// p9 of distributor d1 gives the key distributors.d1.distributorproducts.p9.
			Dictionary<string, DistributorProductModel> distributorProducts =
				(
					await GetAllDistributorProductsAsync(
						distributorProductIdentifiers,
						cancellationToken).ConfigureAwait(false)).ToDictionary(
					p => "distributors." +
						 p.DistributorId +
						 ".distributorproducts." +
						 p.Id);

			foreach (ContraindicationItemModel contraindicationItem in contraindicationItems)
			{
				if (!distributorProducts.ContainsKey(contraindicationItem.Id))
				{
					throw new ObjectNotFoundException(contraindicationItem.Id + " not found");
				}

				DistributorProductModel distributorProduct = distributorProducts[contraindicationItem.Id];

				// A product whose distributor was not returned stops the query, even though the
				// product itself was found.
				if (!distributorDictionary.ContainsKey(distributorProduct.DistributorId))
				{
					throw new ObjectNotFoundException("Distributor " + distributorProduct.DistributorId + " not found");
				}

				DistributorModel distributor = distributorDictionary[distributorProduct.DistributorId];

				// Example: abbreviation AB and product Gel give the name AB - Gel; a null or empty
				// abbreviation gives just Gel.
				contraindicationItem.Name = string.IsNullOrEmpty(distributor.Abbreviation)
					? distributorProduct.Name
					: distributor.Abbreviation + " - " + distributorProduct.Name;

				contraindicationItem.Type = ContraindicationItemTypeEnum.DistributorProduct;
				contraindicationItem.Archived = distributorProduct.Archived;
			}
		}

		/// <summary>
		/// Fills in display data for items whose id parsed to a VirtualItemIdentifier, using one
		/// bulk fetch followed by dictionary lookups.
		/// </summary>
		private async Task UpdateVirtualItemsAsync(
			IEnumerable<ContraindicationItemModel> contraindicationItems,
			CancellationToken cancellationToken = default)
		{
			IEnumerable<VirtualItemIdentifier> virtualItemIdentifiers =
				contraindicationItems.Select(vi => (VirtualItemIdentifier)ContraindicationItemIdParser.Parse(vi.Id));

			// Virtual items are keyed by virtualitems. followed by the item Id, which must equal
			// the WithheldItemId text for the lookup to succeed; for example the item v7 is keyed
			// virtualitems.v7.
			Dictionary<string, VirtualItemModel> virtualItems =
				(
					await GetAllVirtualItemsAsync(
						virtualItemIdentifiers,
						cancellationToken).ConfigureAwait(false)).ToDictionary(
					p => "virtualitems." +
						 p.Id);

			foreach (ContraindicationItemModel contraindicationItem in contraindicationItems)
			{
				if (!virtualItems.ContainsKey(contraindicationItem.Id))
				{
					throw new ObjectNotFoundException(contraindicationItem.Id + " not found");
				}

				VirtualItemModel virtualItem = virtualItems[contraindicationItem.Id];
				contraindicationItem.Name = virtualItem.Name;
				contraindicationItem.Type = ContraindicationItemTypeEnum.VirtualItem;
				// The collection flags are copied into a new model per item, so later changes to
				// one item's flags do not affect another item.
				contraindicationItem.VirtualItemType = new ContraindicationItemVirtualItemTypeModel
				{
					IsCollection = virtualItem.IsCollection,
					IsCollectionItem = virtualItem.IsCollectionItem
				};
				contraindicationItem.Archived = virtualItem.Archived;
			}
		}


		/// <summary>
		/// Unlike the question lookups, this returns an empty list on empty input or no matches, so
		/// callers can call ToDictionary without a null check. Ids are not deduplicated here.
		/// </summary>
		private async Task<IEnumerable<VirtualItemModel>> GetAllVirtualItemsAsync(
			IEnumerable<VirtualItemIdentifier> virtualItemIdentifiers,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			if (virtualItemIdentifiers == null || !virtualItemIdentifiers.Any())
			{
				return new List<VirtualItemModel>();
			}

			List<VirtualItemModel> items = new List<VirtualItemModel>();

			// The first call for each batch of 400 ids sends no page parameters; the while loop
			// below then requests further pages until the reader returns no token.
			foreach (IEnumerable<string> chunk in Chunker.ChunkBy(virtualItemIdentifiers.Select(i => i.Id), 400))
			{
				PagedResult<VirtualItemModel> baseResult = await virtualItemReader
															   .HandleAsync(
																   new VirtualItemGetAllQuery
																   {
																	   Ids = chunk
																   },
																   cancellationToken)
															   .ConfigureAwait(false);

				if (baseResult.Items != null && baseResult.Items.Any())
				{
					items.AddRange(baseResult.Items);
				}

				while (baseResult.ContinuationToken != null)
				{
					baseResult = await virtualItemReader
									 .HandleAsync(
										 new VirtualItemGetAllQuery
										 {
											 Ids = chunk,
											 PageParameters = new PageParametersModel
											 {
												 ContinuationToken = baseResult.ContinuationToken
											 }
										 },
										 cancellationToken)
									 .ConfigureAwait(false);

					if (baseResult.Items != null && baseResult.Items.Any())
					{
						items.AddRange(baseResult.Items);
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Returns an empty list, not null, when given no identifiers. Products are read per
		/// distributor because each DistributorProductGetAllQuery is scoped by DistributorId.
		/// </summary>
		private async Task<IEnumerable<DistributorProductModel>> GetAllDistributorProductsAsync(
			IEnumerable<DistributorProductIdentifier> distributorProductIdentifiers,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			if (distributorProductIdentifiers == null || !distributorProductIdentifiers.Any())
			{
				return new List<DistributorProductModel>();
			}

			List<DistributorProductModel> items = new List<DistributorProductModel>();
			// Example: identifiers for products under d1, d1 and d2 form two groups; d1's two ids
			// go in one batch and d2's one id in another.
			IEnumerable<IGrouping<string, DistributorProductIdentifier>> distributorProductsByDistributorId =
				distributorProductIdentifiers.GroupBy(i => i.DistributorId);

			foreach (IGrouping<string, DistributorProductIdentifier> group in distributorProductsByDistributorId)
			{
				foreach (IEnumerable<string> chunk in Chunker.ChunkBy(group.Select(i => i.Id), 400))
				{
					PagedResult<DistributorProductModel> baseResult = await distributorProductReader
																		  .HandleAsync(
																			  new DistributorProductGetAllQuery
																			  {
																				  DistributorId = group.Key,
																				  Ids = chunk
																			  },
																			  cancellationToken)
																		  .ConfigureAwait(false);

					if (baseResult.Items != null && baseResult.Items.Any())
					{
						items.AddRange(baseResult.Items);
					}

					// Later pages repeat the same distributor and id batch, adding only the
					// continuation token from the previous page.
					while (baseResult.ContinuationToken != null)
					{
						baseResult =
							await distributorProductReader.HandleAsync(
									new DistributorProductGetAllQuery
									{
										DistributorId = group.Key,
										Ids = chunk,
										PageParameters = new PageParametersModel
										{
											ContinuationToken = baseResult.ContinuationToken
										}
									},
									cancellationToken)
								.ConfigureAwait(false);

						if (baseResult.Items != null && baseResult.Items.Any())
						{
							items.AddRange(baseResult.Items);
						}
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Removes duplicate ids, then reads in batches of 400 with the same first-call-then-token
		/// loop. It returns an empty list when there are no ids, so the ToDictionary call in
		/// UpdateDistributorProductsAsync always has a non-null sequence.
		/// </summary>
		private async Task<IEnumerable<DistributorModel>> GetAllDistributorsAsync(
			IEnumerable<string> distributorIds,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			if (distributorIds == null || !distributorIds.Any())
			{
				return new List<DistributorModel>();
			}

			distributorIds = distributorIds.Distinct().ToList();

			List<DistributorModel> items = new List<DistributorModel>();

			foreach (IEnumerable<string> chunk in Chunker.ChunkBy(distributorIds, 400))
			{
				PagedResult<DistributorModel> baseResult = await distributorReader
															   .HandleAsync(
																   new DistributorGetAllQuery
																   {
																	   Ids = chunk
																   },
																   cancellationToken)
															   .ConfigureAwait(false);

				if (baseResult.Items != null && baseResult.Items.Any())
				{
					items.AddRange(baseResult.Items);
				}

				while (baseResult.ContinuationToken != null)
				{
					baseResult = await distributorReader
									 .HandleAsync(
										 new DistributorGetAllQuery
										 {
											 Ids = chunk,
											 PageParameters = new PageParametersModel
											 {
												 ContinuationToken = baseResult.ContinuationToken
											 }
										 },
										 cancellationToken)
									 .ConfigureAwait(false);

					if (baseResult.Items != null && baseResult.Items.Any())
					{
						items.AddRange(baseResult.Items);
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Collects every record matching the query by splitting large filters and draining each
		/// split page by page. The query object passed in is changed: Paged, PageParameters and,
		/// when chunked, the two filter lists are overwritten.
		/// </summary>
		private async Task<IEnumerable<ContraindicationModel>> GetAllAsync(
			ContraindicationGetAllQuery query,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			List<ContraindicationModel> items = new List<ContraindicationModel>();

			IEnumerable<IEnumerable<string>> questionIds;
			// A missing or empty filter becomes a single null chunk, so the branch tests below see
			// a count of one and send the query without that filter chunked.
			if (query.QuestionIdAndResults == null || !query.QuestionIdAndResults.Any())
			{
				questionIds = new List<IEnumerable<string>>
				{
					null
				};
			}
			else
			{
				// Example: 250 question-result entries give chunks of 100, 100 and 50, that is
				// three reader passes for this filter.
				questionIds = Chunker.ChunkBy(query.QuestionIdAndResults, 100);
			}

			IEnumerable<IEnumerable<string>> withheldItemIdChunks;
			if (query.WithheldItemIds == null || !query.WithheldItemIds.Any())
			{
				withheldItemIdChunks = new List<IEnumerable<string>>
				{
					null
				};
			}
			else
			{
				withheldItemIdChunks = Chunker.ChunkBy(query.WithheldItemIds, 100);
			}

			// Paged is forced to true so the reader returns one page per call and the loops below
			// control the paging.
			query.Paged = true;
			// When both filters need more than one chunk, every question chunk is paired with
			// every withheld-item chunk. Example: 3 question chunks and 2 withheld-item chunks
			// give 6 drained combinations.
			if (questionIds.Count() > 1 && withheldItemIdChunks.Count() > 1)
			{
				foreach (IEnumerable<string> questionIdChunk in questionIds)
				{
					query.QuestionIdAndResults = questionIdChunk;
					foreach (IEnumerable<string> withheldItemIdChunk in withheldItemIdChunks)
					{
						query.WithheldItemIds = withheldItemIdChunk;
						string continuationToken = null;

						do
						{
							// Each page asks for at most 1000 records and carries the token from
							// the previous page; the first call in each combination sends a null
							// token.
							query.PageParameters = new PageParametersModel
							{
								ContinuationToken = continuationToken,
								MaxItemCount = 1000
							};

							PagedResult<ContraindicationModel> baseResult =
								await contraindicationReader.HandleAsync(
									query,
									cancellationToken).ConfigureAwait(false);

							if (baseResult.Items != null && baseResult.Items.Any())
							{
								items.AddRange(baseResult.Items);
							}

							continuationToken = baseResult.ContinuationToken;
						} while (continuationToken != null);
					}
				}
			}
			else if (questionIds.Count() > 1)
			{
				foreach (IEnumerable<string> chunk in questionIds)
				{
					query.QuestionIdAndResults = chunk;
					string continuationToken = null;

					do
					{
						query.PageParameters = new PageParametersModel
						{
							ContinuationToken = continuationToken,
							MaxItemCount = 1000
						};

						PagedResult<ContraindicationModel> baseResult = await contraindicationReader
																			.HandleAsync(
																				query,
																				cancellationToken)
																			.ConfigureAwait(false);

						if (baseResult.Items != null && baseResult.Items.Any())
						{
							items.AddRange(baseResult.Items);
						}

						continuationToken = baseResult.ContinuationToken;
					} while (continuationToken != null);
				}
			}
			else if (withheldItemIdChunks.Count() > 1)
			{
				foreach (IEnumerable<string> chunk in withheldItemIdChunks)
				{
					query.WithheldItemIds = chunk;
					string continuationToken = null;

					do
					{
						query.PageParameters = new PageParametersModel
						{
							ContinuationToken = continuationToken,
							MaxItemCount = 1000
						};

						PagedResult<ContraindicationModel> baseResult =
							await contraindicationReader.HandleAsync(
								query,
								cancellationToken).ConfigureAwait(false);

						if (baseResult.Items != null && baseResult.Items.Any())
						{
							items.AddRange(baseResult.Items);
						}

						continuationToken = baseResult.ContinuationToken;
					} while (continuationToken != null);
				}
			}
			else
			{
				// Neither filter needs splitting, so the query is sent as given and only paged
				// through.
				string continuationToken = null;
				do
				{
					query.PageParameters = new PageParametersModel
					{
						ContinuationToken = continuationToken,
						MaxItemCount = 1000
					};

					PagedResult<ContraindicationModel> baseResult =
						await contraindicationReader.HandleAsync(
							query,
							cancellationToken).ConfigureAwait(false);

					if (baseResult.Items != null && baseResult.Items.Any())
					{
						items.AddRange(baseResult.Items);
					}

					continuationToken = baseResult.ContinuationToken;
				} while (continuationToken != null);
			}

			// Records from every chunk and page are appended in the order they were read.
			return items;
		}
	}
}
