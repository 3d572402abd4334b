/*
 * Answers article tag reads either from the reader or from a cache keyed by status flag. An id
 * lookup goes straight to the reader. A name lookup walks reader pages one item at a time until it
 * finds a match or reaches the last page. List queries return one reader page or drain every page
 * through GetAllAsync. The cached path stores one full list per flag and narrows it in memory, and
 * the cached id lookup searches that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    public class ArticleTagQueryHandler : IArticleTagQueryHandler
    {
        private readonly IArticleTagReader articleTagReader;
        private readonly ICache cache;

        public ArticleTagQueryHandler(IArticleTagReader articleTagReader, ICache cache)
        {
            this.articleTagReader = articleTagReader;
            this.cache = cache;
        }

        /// <summary>
        /// The id must be non-blank. When no tag has that id, the reader decides the outcome.
        /// </summary>
        public async Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await articleTagReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Requests pages of at most one item, filtered by exact name, and follows continuation
        /// tokens, because a page can come back empty while more pages remain.
        /// </summary>
        public async Task<ArticleTagModel> HandleAsync(ArticleTagGetByNameQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            string continuationToken = null;

            do
            {
                PagedResult<ArticleTagModel> results = await articleTagReader.HandleAsync(new ArticleTagGetAllQuery
                {
                    Name = query.Name,
                    PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                // Example: page one has no items but a token, so the loop repeats with that token,
                // and page two holds one item, which is returned. A page with no items and no
                // token ends the loop.
                if (results.Items != null && results.Items.Any())
                {
                    return results.Items.First();
                }
                else if (results.ContinuationToken != null)
                {
                    continuationToken = results.ContinuationToken;
                }
                else
                {
                    break;
                }

            } while (true); // its break or return out of the method

            // Reached only when the pages ran out without a match. FindByNameAsync in the command
            // handler treats this exception type as "no such tag".
            throw new ObjectNotFoundException(
                $"Article Tag {query.Name} not found");
        }

        /// <summary>
        /// Each flag has three states: null means no filter, true narrows the list, and false is
        /// rejected.
        /// </summary>
        public async Task<PagedResult<ArticleTagModel>> HandleAsync(ArticleTagGetAllQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.HasPublished == false)
            {
                throw new InvalidOperationException("Cannot use HasPublished as false");
            }
            if (query.HasPublishedOrUnpublished == false)
            {
                throw new InvalidOperationException("Cannot use HasPublishedOrUnpublished as false");
            }
            if (query.HasArchived == false)
            {
                throw new InvalidOperationException("Cannot use HasArchived as false");
            }

            // Counts the true flags so that at most one narrowing applies. HasPublished and
            // HasArchived both true gives 2 and throws, while one true flag with the others null
            // gives 1 and passes.
            int trueCount = 0;
            trueCount = query.HasPublished == true ? ++trueCount : trueCount;
            trueCount = query.HasPublishedOrUnpublished == true ? ++trueCount : trueCount;
            trueCount = query.HasArchived == true ? ++trueCount : trueCount;
            
            if (trueCount > 1)
            {
                throw new InvalidOperationException("Cannot use HasPublished, HasPublishedOrUnpublished, or HasArchived together.");
            }

            // A paged query goes to the reader with its own page parameters. An unpaged query
            // reads every page and returns them as one result with no continuation token, so the
            // caller never pages further.
            if (query.Paged)
            {
                return await articleTagReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                IEnumerable<ArticleTagModel> allResults = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                return new PagedResult<ArticleTagModel>
                {
                    ContinuationToken = null,
                    Items = allResults ?? new List<ArticleTagModel>(),
                };
            }
        }

        #region Cached queries

        /// <summary>
        /// Gets the cached list for a list query built with its defaults, filling the cache on a
        /// miss, and compares ids one by one. No match throws ObjectNotFoundException, as the
        /// uncached lookups do.
        /// </summary>
        public async Task<ArticleTagModel> HandleAsync(ArticleTagGetByIdFromCacheQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            IEnumerable<ArticleTagModel> cachedArticleTags = await HandleAsync(new ArticleTagGetAllFromCacheQuery()).ConfigureAwait(false);

            ArticleTagModel matchingArticleTag = cachedArticleTags
                ?.FirstOrDefault(a => a.Id == query.Id);

            if (matchingArticleTag == null)
            {
                throw new ObjectNotFoundException(
                    $"Article Tag {query.Id} not found");
            }

            return matchingArticleTag;
        }

        /// <summary>
        /// Applies the same flag rules as the uncached list. The chosen flag selects one of four
        /// cache keys, and each key holds every tag for that flag, read through GetAllAsync.
        /// </summary>
        public async Task<IEnumerable<ArticleTagModel>> HandleAsync(ArticleTagGetAllFromCacheQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.HasPublished == false)
            {
                throw new InvalidOperationException("Cannot use HasPublished as false");
            }
            if (query.HasPublishedOrUnpublished == false)
            {
                throw new InvalidOperationException("Cannot use HasPublishedOrUnpublished as false");
            }
            if (query.HasArchived == false)
            {
                throw new InvalidOperationException("Cannot use HasArchived as false");
            }

            int trueCount = 0;
            trueCount = query.HasPublished == true ? ++trueCount : trueCount;
            trueCount = query.HasPublishedOrUnpublished == true ? ++trueCount : trueCount;
            trueCount = query.HasArchived == true ? ++trueCount : trueCount;

            if (trueCount > 1)
            {
                throw new InvalidOperationException("Cannot use HasPublished, HasPublishedOrUnpublished, or HasArchived together.");
            }

            IEnumerable<ArticleTagModel> cachedArticleTags = new List<ArticleTagModel>();

            // Only the flag reaches the cache loader, and Ids and NameStartsWith are applied
            // afterwards in memory, so all callers with the same flag share one cached list.
            if (query.HasPublished == true)
            {
                cachedArticleTags = await cache.GetOrAddAsync("articletags?haspublished=true",
                    () => GetAllAsync(new ArticleTagGetAllQuery
                    {
                        Paged = false,
                        HasPublished = true
                    }, cancellationToken)).ConfigureAwait(false);
            }
            else if (query.HasPublishedOrUnpublished == true)
            {
                cachedArticleTags = await cache.GetOrAddAsync("articletags?haspublishedorunpublished=true",
                    () => GetAllAsync(new ArticleTagGetAllQuery
                    {
                        Paged = false,
                        HasPublishedOrUnpublished = true
                    }, cancellationToken)).ConfigureAwait(false);
            }
            else if (query.HasArchived == true)
            {
                cachedArticleTags = await cache.GetOrAddAsync("articletags?hasarchived=true",
                    () => GetAllAsync(new ArticleTagGetAllQuery
                    {
                        Paged = false,
                        HasArchived = true
                    }, cancellationToken)).ConfigureAwait(false);
            }
            else
            {
                cachedArticleTags = await cache.GetOrAddAsync("articletags",
                    () => GetAllAsync(new ArticleTagGetAllQuery
                    {
                        Paged = false
                    }, cancellationToken)).ConfigureAwait(false);
            }

            // A null or empty cached list returns a new empty list before any filter runs.
            if (cachedArticleTags == null || !cachedArticleTags.Any())
            {
                return new List<ArticleTagModel>();
            }

            if (query.Ids != null
                && query.Ids.Any())
            {
                // The HashSet makes each id check a constant-time lookup instead of a scan of
                // query.Ids for every cached tag. The Where filters are deferred, so the returned
                // sequence filters the cached list again each time it is enumerated.
                HashSet<string> idHash = new HashSet<string>(query.Ids);
                cachedArticleTags = cachedArticleTags.Where(a => idHash.Contains(a.Id));
            }

            if (!string.IsNullOrEmpty(query.NameStartsWith))
            {
                // The prefix is lowercased once here and each name is lowercased when tested, so
                // matching ignores case: "Ne" matches "news" and "NEWS" but not "anew".
                string nameStartsWithToLowerInvariant = query.NameStartsWith.ToLowerInvariant();
                cachedArticleTags = cachedArticleTags.Where(a => a.Name.ToLowerInvariant().StartsWith(nameStartsWithToLowerInvariant));
            }

            // Returns the cached list itself when no filter applied, or a lazy filtered sequence
            // over it otherwise.
            return cachedArticleTags;
        }

        #endregion

        #region Not a Queryhandler

        /// <summary>
        /// Reads every matching tag regardless of page size. It issues paged sub-queries for each
        /// chunk of ids, follows each chunk's continuation tokens to the end, and appends all items
        /// to one list.
        /// </summary>
        async Task<IEnumerable<ArticleTagModel>> GetAllAsync(ArticleTagGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            List<ArticleTagModel> allResults = new List<ArticleTagModel>();

            IEnumerable<IEnumerable<string>> ids;
            // break into chunks to limit query length
            if (query.Ids != null
                && query.Ids.Any())
            {
                // make sure we have distinct ids
                ids = query.Ids.Distinct().ChunkBy(200);
            }
            else
            {
                // no ids, just set to a single list with a single null
                ids = (new List<List<string>> { null });
            }

            // Chunks run one after another, and each is drained to its last page before the next
            // starts, so items keep the reader's order within each chunk.
            foreach (IEnumerable<string> chunk in ids)
            {
                // The token is reset for each chunk, so each chunk's sub-query starts at its first
                // page.
                string continuationToken = null;
                do
                {
                    // Each sub-query copies every filter, so an unpaged query by exact name is
                    // narrowed by name here too.
                    ArticleTagGetAllQuery subQuery = new ArticleTagGetAllQuery
                    {
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        },
                        Ids = chunk,
                        Name = query.Name,
                        NameStartsWith = query.NameStartsWith,
                        HasPublished = query.HasPublished,
                        HasPublishedOrUnpublished = query.HasPublishedOrUnpublished,
                        HasArchived = query.HasArchived,
                        Paged = true
                    };

                    PagedResult<ArticleTagModel> results = await articleTagReader.HandleAsync(subQuery, cancellationToken).ConfigureAwait(false);

                    // A page can be empty yet carry a token. Items are added only when present,
                    // and the loop continues on the token alone.
                    if (results.Items != null
                        && results.Items.Any())
                    {
                        allResults.AddRange(results.Items);
                    }

                    if (results.ContinuationToken != null)
                    {
                        continuationToken = results.ContinuationToken;
                    }
                    else
                    {
                        break;
                    }

                } while (true);
            }

            return allResults;
        }

        #endregion
    }
}
