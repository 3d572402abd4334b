/*
 * Answers article-product queries by reading links through IArticleProductReader and, for the
 * article and product views, joining them with articles, distributor products and distributors
 * from their own readers. Single lookups and paged listings go straight to the reader, while
 * unpaged listings are drained page by page in GetAllAsync. The articles view collects article ids
 * from the links and fetches them in chunks. The products view groups product ids by distributor,
 * fetches them, then attaches each distributor's abbreviation. Both views sort by name and return
 * the link listing's continuation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public class ArticleProductQueryHandler : IArticleProductQueryHandler
    {
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IVirtualItemReader virtualItemReader;
        private readonly IDistributorReader distributorReader;
        private readonly IQuestionReader questionReader;
        private readonly IQuestionOptionReader questionOptionReader;
        private readonly IArticleReader articleReader;
        private readonly IArticleProductReader articleProductReader;

        public ArticleProductQueryHandler(
            IArticleProductReader articleProductReader,
            IDistributorProductReader distributorProductReader,
            IVirtualItemReader virtualItemReader,
            IDistributorReader distributorReader,
            IQuestionReader questionReader,
            IQuestionOptionReader questionOptionReader,
            IArticleReader articleReader)
        {
            this.distributorProductReader = distributorProductReader;
            this.virtualItemReader = virtualItemReader;
            this.distributorReader = distributorReader;
            this.questionReader = questionReader;
            this.questionOptionReader = questionOptionReader;
            this.articleReader = articleReader;
            this.articleProductReader = articleProductReader;
        }

        /// <summary>
        /// Delegates directly to the reader with no validation or mapping.
        /// </summary>
        public async Task<ArticleProductModel> HandleAsync(ArticleProductGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await articleProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// With Paged set, one page comes back from the reader with its continuation token;
        /// otherwise GetAllAsync loops through every page and the result carries a null token, so
        /// callers know nothing remains.
        /// </summary>
        public async Task<PagedResult<ArticleProductModel>> HandleAsync(ArticleProductGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.Paged)
            {
                return await articleProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<ArticleProductModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<ArticleProductModel>()
            };
        }

        /// <summary>
        /// Lists the articles linked to one distributor product as brief models sorted by name;
        /// both ids go through RequiredStringValidator before any read.
        /// </summary>
        public async Task<PagedResult<ArticleBriefModel>> HandleAsync(ArticleProductGetArticlesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
            RequiredStringValidator.Validate(query.ProductId, nameof(query.ProductId));

            // Reuses the listing handler, so Paged decides whether one page of links or all of
            // them is joined with articles.
            var baseResult = await HandleAsync(new ArticleProductGetAllQuery
            {
                DistributorId = query.DistributorId,
                ProductId = query.ProductId,
                Paged = query.Paged,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            // No links means no article reads, but the link token is still returned so paging can
            // continue.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<ArticleBriefModel>
                {
                    ContinuationToken = baseResult.ContinuationToken,
                    Items = new List<ArticleBriefModel>()
                };
            }

            var articleIds = baseResult.Items.Select(x => x.ArticleId).ToList();

            var articleModels = new List<ArticleWithoutBodyModel>();
            // Article ids are sent in chunks of 400 per ArticleGetAllQuery, and each chunk is read
            // until its continuation token is null; 950 ids, for example, give chunks of 400, 400
            // and 150.
            var chunkedArticleIds = articleIds.ChunkBy(400);

            foreach (var chunk in chunkedArticleIds)
            {
                // Resetting the token per chunk keeps one chunk's token out of the next chunk's
                // first request.
                string continuationToken = null;
                do
                {
                    var result = await articleReader.HandleAsync(new ArticleGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    if (result.Items != null && result.Items.Any())
                    {
                        articleModels.AddRange(result.Items);
                    }

                    continuationToken = result.ContinuationToken;
                } while (continuationToken != null);
            }

            // Only Id, Name and Archived are kept from each body-less article model.
            var articlesBrief = articleModels.Select(a => new ArticleBriefModel
            {
                Id = a.Id,
                Name = a.Name,
                Archived = a.Archived
            });
            // Sorting happens after all chunks are merged, so the order follows Name across the
            // whole result rather than per chunk; ToList materializes it once.
            articlesBrief = articlesBrief.OrderBy(a => a.Name).ToList();

            // The continuation token is the link listing's, not the article reader's, because the
            // article pages were all drained above.
            return (new PagedResult<ArticleBriefModel>
            {
                ContinuationToken = baseResult.ContinuationToken,
                Items = articlesBrief
            });
        }

        /// <summary>
        /// Lists the distributor products linked to one article, each with its distributor's
        /// abbreviation, sorted by name.
        /// </summary>
        public async Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(ArticleProductGetProductsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.ArticleId, nameof(query.ArticleId));

            var baseResult = await HandleAsync(new ArticleProductGetAllQuery
            {
                ArticleId = query.ArticleId,
                Paged = query.Paged,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<DistributorProductSummaryModel>
                {
                    ContinuationToken = baseResult.ContinuationToken,
                    Items = new List<DistributorProductSummaryModel>()
                };
            }

            // Each link becomes a DistributorProductIdentifier built from its DistributorId and
            // ProductId, the pair the distributor product reader looks up by.
            var distributorProductIdentifiers = baseResult.Items.Select(ap => new DistributorProductIdentifier
            {
                Id = ap.ProductId,
                DistributorId = ap.DistributorId
            });

            var distributorProducts = await GetAllDistributorProductsAsync(distributorProductIdentifiers, cancellationToken).ConfigureAwait(false);

            var distributorProductsSummary = distributorProducts.Select(dp => new DistributorProductSummaryModel
            {
                DistributorId = dp.DistributorId,
                Id = dp.Id,
                Name = dp.Name,
                Archived = dp.Archived
            }).ToList();
            // The Any check skips the distributor read when no products were found.
            if (distributorProductsSummary != null && distributorProductsSummary.Any())
            {

                // Distinct keeps each distributor to a single lookup even when it carries many of
                // the products.
                var distributorIds = distributorProductsSummary.Select(i => i.DistributorId).Distinct().ToList();
                var x = await GetAllDistributorsAsync(distributorIds).ConfigureAwait(false);
                // ToDictionary throws on a repeated Id, so the reader must return each distributor
                // only once.
                var distributors = x.ToDictionary(d=>d.Id,d=>d.Abbreviation);
                foreach (var dp in distributorProductsSummary)
                {
                    // A product whose distributor was not returned keeps a null abbreviation
                    // instead of failing.
                    dp.DistributorAbbreviation = distributors.ContainsKey(dp.DistributorId) ? distributors[dp.DistributorId] : null;
                }
            }

            distributorProductsSummary = distributorProductsSummary.OrderBy(dp => dp.Name).ToList();

            return new PagedResult<DistributorProductSummaryModel>
            {
                ContinuationToken = baseResult.ContinuationToken,
                Items = distributorProductsSummary
            };
        }

        /// <summary>
        /// Fetches distributors by id in chunks of 100, asking for up to 1000 per page and
        /// following continuation tokens until each chunk is exhausted; a null or empty id list
        /// returns an empty list without any read.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllDistributorsAsync(List<string> distributorIds,CancellationToken cancellationToken = default(CancellationToken))
        {

            if (distributorIds == null || !distributorIds.Any())
            {
                return new List<DistributorModel>();
            }

            // A single query object is reused, with Ids and PageParameters overwritten on every
            // pass before it is sent.
            var query = new DistributorGetAllQuery();

            var items = new List<DistributorModel>();
                var distributorIdChunks = distributorIds.ChunkBy(100);
                foreach (var distributorIdChunk in distributorIdChunks)
                {
                    string continuationToken = null;
                    do
                    {
                        query.PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        };
                        query.Ids = distributorIdChunk;
                        var result = await distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                        if (result.Items != null && result.Items.Any())
                        {
                            items.AddRange(result.Items);
                        }
                        continuationToken = result.ContinuationToken;
                    } while (continuationToken != null);
                }
            return items;
        }

        /// <summary>
        /// Loads distributor products grouped by DistributorId, since each
        /// DistributorProductGetAllQuery targets one distributor. Ids within a group go in chunks
        /// of 400, so two distributors with 500 and 10 ids give three chunks: 400 and 100 for the
        /// first, 10 for the second.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllDistributorProductsAsync(IEnumerable<DistributorProductIdentifier> distributorProductIdentifiers, CancellationToken cancellationToken = default)
        {
            if (distributorProductIdentifiers == null || !distributorProductIdentifiers.Any())
            {
                return new List<DistributorProductModel>();
            }
            var items = new List<DistributorProductModel>();
            var groups = distributorProductIdentifiers.GroupBy(i => i.DistributorId);
            foreach (var group in groups)
            {
                var ids = group.Select(i => i.Id);
                var chunkedDppIds = ids.ChunkBy(400);
                foreach (var chunk in chunkedDppIds)
                {
                    var result = await distributorProductReader.HandleAsync(new DistributorProductGetAllQuery
                    {
                        DistributorId = group.Key,
                        Ids = chunk
                    }, cancellationToken).ConfigureAwait(false);

                    // The first page is requested without PageParameters; each later page carries
                    // only the previous page's token.
                    if (result.Items != null && result.Items.Any())
                    {
                        items.AddRange(result.Items);
                    }

                    while (result.ContinuationToken != null)
                    {
                        result = await distributorProductReader.HandleAsync(new DistributorProductGetAllQuery
                        {
                            DistributorId = group.Key,
                            Ids = chunk,
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = result.ContinuationToken
                            }
                        }, cancellationToken).ConfigureAwait(false);

                        if (result.Items != null && result.Items.Any())
                        {
                            items.AddRange(result.Items);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Drains every page of the link listing for the query, at up to 1000 links per request;
        /// when DistributorProductIds is set, it is split into chunks of 100 and each chunk is
        /// paged separately.
        /// </summary>
        private async Task<IEnumerable<ArticleProductModel>> GetAllAsync(ArticleProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var items = new List<ArticleProductModel>();
            IEnumerable<IEnumerable<string>> chunkedDispIds;
            if (query.DistributorProductIds == null || !query.DistributorProductIds.Any())
            {
                // A single null chunk makes the loop run once with no id filter, so the query's
                // other filters alone select the links.
                chunkedDispIds = new List<IEnumerable<string>> { null};
            }
            else
            {
                chunkedDispIds = query.DistributorProductIds.ChunkBy(100);
            }
            foreach (var chunk in chunkedDispIds)
            {
                // The caller's query object is changed here: DistributorProductIds ends as the
                // last chunk, or null, and PageParameters ends as the last page request.
                query.DistributorProductIds = chunk;
                    string continuationToken = null;
                    do
                    {
                        query.PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        };

                        var result = await articleProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                        if (result.Items != null && result.Items.Any())
                        {
                            items.AddRange(result.Items);
                        }

                        // A null token from the reader ends the current chunk.
                        continuationToken = result.ContinuationToken;
                    } while (continuationToken != null);

            }

            return items;
        }
    }
}
