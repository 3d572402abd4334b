/*
 * Answers orchestration queries for article recommendations. Three methods forward a query to the
 * reader unchanged. The last-full method pages through all orchestrations created after an
 * optional date, 100 at a time, and returns the first one whose input has Full set. If no page
 * holds such a run, it throws ObjectNotFoundException.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Queries
{
	/// <summary>
	/// Article Recommendation orchestration query handler
	/// </summary>
	public class ArticleRecommendationOrchestrationQueryHandler : IArticleRecommendationOrchestrationQueryHandler, IOrchestrationQueryHandler<ArticleRecommendationOrchestrationModel>
	{
		private readonly IArticleRecommendationOrchestrationReader articleRecommendationOrchestrationReader;

		public ArticleRecommendationOrchestrationQueryHandler(IArticleRecommendationOrchestrationReader articleRecommendationOrchestrationReader)
		{
			this.articleRecommendationOrchestrationReader = articleRecommendationOrchestrationReader;
		}

		public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await articleRecommendationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<PagedResult<ArticleRecommendationOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await articleRecommendationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await articleRecommendationOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Reuses one inner query across pages and replaces only its page parameters on each pass.
		/// </summary>
		public async Task<ArticleRecommendationOrchestrationModel> HandleAsync(ArticleRecommendationOrchestrationGetLastFullQuery query, CancellationToken cancellationToken = default(CancellationToken))
		{
			string continuationToken = null;

			OrchestrationSequentialGetAllQuery innerQuery = new OrchestrationSequentialGetAllQuery
			{
				CreatedAfter = query.CreatedAfter
			};

			// Loops until an item is found or the reader returns no continuation token.
			while (true)
			{
				innerQuery.PageParameters = new PageParametersModel
				{
					ContinuationToken = continuationToken,
					MaxItemCount = 100
				};
				PagedResult<ArticleRecommendationOrchestrationModel> paged = await HandleAsync(innerQuery, cancellationToken).ConfigureAwait(false);
				
				if (paged.Items != null)
				{
					// Returns the first full run in the order the reader yields items; later pages
					// are not read once one is found.
					foreach (ArticleRecommendationOrchestrationModel item in paged.Items.Where(item => item.Input.Full))
					{
						return item;
					}
				}

				// A null token marks the last page; a page with no items but a token still leads
				// to another request.
				if (paged.ContinuationToken == null) break;
				continuationToken = paged.ContinuationToken;
			}

			// Reached only after every page has been read with no full run.
			throw new ObjectNotFoundException("Last Full Article Recommendation Orchestration not found");
		}
	}
}
