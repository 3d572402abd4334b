/*
 * Answers queries about article question results, where each record links an article id, a
 * question id and a result string. Id queries and paged list queries go straight to the result
 * reader. An unpaged list query is served by GetAllAsync, which splits the id filters into chunks
 * and follows continuation tokens until every page is read. The article and question-result
 * queries build a list query on top of that path, load the linked articles, questions and question
 * options through their own readers, and join the names into brief models sorted by name. Every
 * read is awaited one after another, so no two reads run at once.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    using Infrastructure;
    using Models;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using ZettaVision.CloudCore.Domain.Models;
    using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Article.Models;
    using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
    using Bratalor.Insights.Cloud.Domain.Question.Models;

    /// <summary>
    /// Class representing the handler for ArticleQuestionResult queries
    /// </summary>
    public class ArticleQuestionResultQueryHandler : IArticleQuestionResultQueryHandler
    {
        /// <summary>
        /// Readers are set once by the constructor. The handler keeps no other state, so each call
        /// works only on its arguments and these readers.
        /// </summary>
        private readonly IQuestionReader questionReader;
        private readonly IQuestionOptionReader questionOptionReader;
        private readonly IArticleQuestionResultReader articleQuestionResultReader;
        private readonly IArticleReader articleReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleQuestionResultQueryHandler"/> class.
        /// </summary>
        /// <param name="articleQuestionResultReader">The <see cref="IArticleQuestionResultReader"/>.</param>
        /// <param name="articleReader">The <see cref="IArticleReader"/>.</param>
        /// <param name="questionReader">The <see cref="IQuestionReader"/>.</param>
        /// <param name="questionOptionReader">The <see cref="IQuestionOptionReader"/>.</param>
        public ArticleQuestionResultQueryHandler(IArticleQuestionResultReader articleQuestionResultReader, IArticleReader articleReader,
            IQuestionReader questionReader, IQuestionOptionReader questionOptionReader)
        {
            this.questionReader = questionReader;
            this.questionOptionReader = questionOptionReader;
            this.articleQuestionResultReader = articleQuestionResultReader;
            this.articleReader = articleReader;
        }

        /// <summary>
        /// Handles an <see cref="ArticleQuestionResultGetByIdQuery"/>.
        /// </summary>
        /// <param name="query">The <see cref="ArticleQuestionResultGetByIdQuery"/>.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with the returnd article question result model</returns>
        public async Task<ArticleQuestionResultModel> HandleAsync(ArticleQuestionResultGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards the query straight to the result reader, with no validation or enrichment
            // here.
            return await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Handles an <see cref="ArticleQuestionResultGetAllQuery"/> and returns a <see cref="PagedResult"/> 
        /// </summary>
        /// <param name="query">The <see cref="ArticleQuestionResultGetAllQuery"/>.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="PagedResult{T}"/>.</returns>
        public async Task<PagedResult<ArticleQuestionResultModel>> HandleAsync(ArticleQuestionResultGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A paged query asks the reader for a single page, and the returned continuation token
            // lets the caller request the next one.
            if (query.Paged)
            {
                return await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // When unpaged, GetAllAsync reads every chunk and page, so the result is complete and
            // carries no continuation token. GetAllAsync sets Paged to true on this same query
            // object, so passing the object in again takes the single-page branch.
            var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // Items is never null in this result, even when nothing matched.
            return new PagedResult<ArticleQuestionResultModel>()
            {
                ContinuationToken = null,
                Items = items ?? new List<ArticleQuestionResultModel>()
            };
        }

        /// <summary>
        /// Handles an <see cref="ArticleQuestionResultGetArticlesQuery"/> and returns a <see cref="PagedResult"/> 
        /// </summary>
        /// <param name="query">The <see cref="ArticleQuestionResultGetArticlesQuery"/>.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="PagedResult{T}"/>.</returns>
        public async Task<PagedResult<ArticleBriefModel>> HandleAsync(ArticleQuestionResultGetArticlesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both the question id and the result are checked before any read happens.
            RequiredStringValidator.Validate(query.QuestionId, nameof(query.QuestionId));
            RequiredStringValidator.Validate(query.Result, nameof(query.Result));

            // Reuses the list handler, so Paged and PageParameters choose between one page of
            // results and all of them. The page applies to result records, not to articles.
            var baseResult = await this.HandleAsync(new ArticleQuestionResultGetAllQuery
            {
                QuestionId = query.QuestionId,
                Result = query.Result,
                Paged = query.Paged,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            // When no result matches, no article lookups run. The base token is kept so a paged
            // caller can still move on to the next page.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<ArticleBriefModel>
                {
                    ContinuationToken = baseResult.ContinuationToken,
                    Items = new List<ArticleBriefModel>()
                };
            }

            // Takes one article id per result record; the ids are sent as found, without removing
            // repeats.
            var articleIds = baseResult.Items.Select(x => x.ArticleId).ToList();

            // Article ids are read in chunks of up to 400 ids per request.
            var chunkedArticleIds = Chunker.ChunkBy(articleIds, 400);

            var articles = new List<ArticleWithoutBodyModel>();

            foreach (var chunk in chunkedArticleIds)
            {
                // Each chunk starts with a null token. The same PageParametersModel instance is
                // then reused, and its token is advanced after every page.
                var pageParameters = new PageParametersModel()
                {
                    ContinuationToken = null
                };

                // Loops until the reader returns a null continuation token, so a page with no
                // items but with a token still continues.
                while (true)
                {
                    var resultArticles = await this.articleReader.HandleAsync(new Bratalor.Insights.Cloud.Domain.Article.Queries.ArticleGetAllQuery()
                    {
                        Ids = chunk,
                        PageParameters = pageParameters
                    }, cancellationToken).ConfigureAwait(false);

                    // Pages with null or empty Items add nothing but do not end the loop.
                    if (resultArticles.Items != null && resultArticles.Items.Any())
                    {
                        articles.AddRange(resultArticles.Items);
                    }

                    if (resultArticles.ContinuationToken == null)
                    {
                        break;
                    }

                    pageParameters.ContinuationToken = resultArticles.ContinuationToken;
                }
            }

            // Copies only Id, Name and Archived. An article id the reader does not return simply
            // has no entry, and no error is raised.
            var resultItems = articles.Select(a => new ArticleBriefModel
            {
                Id = a.Id,
                Name = a.Name,
                Archived = a.Archived
            });

            // Sorting runs after all chunks are joined, so the items are ordered by name across
            // the whole page rather than by chunk or by result order.
            resultItems = resultItems.OrderBy(a => a.Name).ToList();

            // The token comes from the result query, so the next page is the next set of matching
            // result records, not the next set of articles.
            return new PagedResult<ArticleBriefModel>
            {
                ContinuationToken = baseResult.ContinuationToken,
                Items = resultItems
            };
        }

        /// <summary>
        /// Handles an <see cref="ArticleQuestionResultGetQuestionResultsQuery"/> and returns a <see cref="PagedResult"/> 
        /// </summary>
        /// <param name="query">The <see cref="ArticleQuestionResultGetQuestionResultsQuery"/>.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="PagedResult{T}"/>.</returns>
        public async Task<PagedResult<ArticleQuestionResultQuestionResultModel>> HandleAsync(ArticleQuestionResultGetQuestionResultsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the article id is required; the question and result filters stay unset on the
            // list query.
            RequiredStringValidator.Validate(query.ArticleId, nameof(query.ArticleId));

            var baseResult = await this.HandleAsync(new ArticleQuestionResultGetAllQuery
            {
                ArticleId = query.ArticleId,
                Paged = query.Paged,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            // An empty result skips the question and option lookups but keeps the base token.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<ArticleQuestionResultQuestionResultModel>
                {
                    ContinuationToken = baseResult.ContinuationToken,
                    Items = new List<ArticleQuestionResultQuestionResultModel>()
                };
            }

            // ToList makes the items concrete, so the name fields set in the two passes below stay
            // on these same objects.
            var resultItems = baseResult.Items.Select(v => new ArticleQuestionResultQuestionResultModel
            {
                QuestionId = v.QuestionId,
                Result = v.Result
            }).ToList();

            // Question ids may repeat across results; GetAllQuestionsAsync drops the repeats
            // before reading.
            var questions = await this.GetAllQuestionsAsync(resultItems.Select(c => c.QuestionId), cancellationToken).ConfigureAwait(false);

            // A null return, meaning no ids or no questions found, becomes an empty dictionary, so
            // every result then fails the check below. ToDictionary needs every returned question
            // Id to be unique.
            var questionDictionary = questions?.ToDictionary(q => q.Id) ?? new Dictionary<string, QuestionModel>();

            var optionedQuestionResults = new HashSet<string>();

            // In the first pass every result must find its question, otherwise the whole query
            // fails with ObjectNotFoundException.
            foreach (var r in resultItems)
            {
                if (!questionDictionary.ContainsKey(r.QuestionId))
                {
                    throw new ObjectNotFoundException($"Question {r.QuestionId} not found");
                }

                var question = questionDictionary[r.QuestionId];
                r.QuestionName = question.Name;
                r.QuestionArchived = question.Archived;

                // For single-select and multi-select questions the result holds a question option
                // id, which the second pass turns into a name. For any other type the stored
                // result text itself is the display name.
                if (question.Type == QuestionTypeEnum.MultiSelect || question.Type == QuestionTypeEnum.SingleSelect)
                {
                    optionedQuestionResults.Add(r.Result);
                }
                else
                {
                    r.ResultName = r.Result;
                }
            }

            // Every result string is sent as a possible option id, including those of non-select
            // questions. Only the select types use what comes back.
            var options = await this.GetAllQuestionOptionsAsync(resultItems.Select(c => c.Result), cancellationToken).ConfigureAwait(false);

            // Options get the same null-to-empty handling as questions, so a select result with no
            // options found throws below.
            var optionDictionary = options?.ToDictionary(q => q.Id) ?? new Dictionary<string, QuestionOptionModel>();

            // The second pass runs after the options are loaded. It repeats the question check and
            // then fills in option names for select questions.
            foreach (var r in resultItems)
            {
                if (!questionDictionary.ContainsKey(r.QuestionId))
                {
                    throw new ObjectNotFoundException($"Question {r.QuestionId} not found");
                }

                var question = questionDictionary[r.QuestionId];

                if (question.Type == QuestionTypeEnum.MultiSelect || question.Type == QuestionTypeEnum.SingleSelect)
                {
                    // A select result whose option id is not returned makes the whole query fail.
                    if (!optionDictionary.ContainsKey(r.Result))
                    {
                        throw new ObjectNotFoundException($"Question Option {r.Result} not found");
                    }

                    var option = optionDictionary[r.Result];
                    r.ResultName = option.Name;
                }
            }

            // Example: results for questions B and A, where A's results have options named Yes and
            // No, come out ordered as A-No, A-Yes, B.
            resultItems = resultItems.OrderBy(v => v.QuestionName).ThenBy(v => v.ResultName).ToList();

            // The continuation token again belongs to the result records of this article.
            return new PagedResult<ArticleQuestionResultQuestionResultModel>
            {
                ContinuationToken = baseResult.ContinuationToken,
                Items = resultItems
            };
        }

        /// <summary>
        /// Gets a full set of all questions from the query
        /// </summary>
        /// <param name="questionIds">The question ids to get.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="IEnumerable{T}"/> of <see cref="QuestionModel"/>.</returns>
        public async Task<IEnumerable<QuestionModel>> GetAllQuestionsAsync(IEnumerable<string> questionIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null or empty input returns null rather than an empty list, so callers must handle
            // null.
            if (questionIds == null || !questionIds.Any())
            {
                return null;
            }

            // Repeats are dropped and the ids are turned into a list before they are chunked.
            questionIds = questionIds.Distinct().ToList();

            var questions = new List<QuestionModel>();
            // Sends up to 400 ids per request. Each chunk is paged to its end before the next
            // chunk starts.
            var chunkedQuestionIds = Chunker.ChunkBy(questionIds, 400);

            foreach (var chunk in chunkedQuestionIds)
            {
                var pageParameters = new PageParametersModel()
                {
                    ContinuationToken = null
                };

                while (true)
                {
                    var resultQuestions = await this.questionReader.HandleAsync(new Question.Queries.QuestionGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = pageParameters,
                    }, cancellationToken).ConfigureAwait(false);

                    if (resultQuestions.Items != null && resultQuestions.Items.Any())
                    {
                        questions.AddRange(resultQuestions.Items);
                    }

                    if (resultQuestions.ContinuationToken == null)
                    {
                        break;
                    }

                    // The same parameters object carries the next token into the following request
                    // for this chunk.
                    pageParameters.ContinuationToken = resultQuestions.ContinuationToken;
                }
            }

            // Also returns null when no questions were found, matching the null return for empty
            // input.
            if (questions == null || !questions.Any())
            {
                return null;
            }

            return questions;
        }

        /// <summary>
        /// Gets a full set of all question options from the query
        /// </summary>
        /// <param name="questionOptionIds">The question option ids to get.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="IEnumerable{T}"/> of <see cref="QuestionOptionModel"/>.</returns>
        public async Task<IEnumerable<QuestionOptionModel>> GetAllQuestionOptionsAsync(IEnumerable<string> questionOptionIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Mirrors GetAllQuestionsAsync against the option reader: null or empty ids give null,
            // repeats are dropped, and ids are read 400 per request.
            if (questionOptionIds == null || !questionOptionIds.Any())
            {
                return null;
            }

            questionOptionIds = questionOptionIds.Distinct().ToList();

            var questionOptions = new List<QuestionOptionModel>();

            var chunkedQuestionOptionIds = Chunker.ChunkBy(questionOptionIds, 400);
            foreach (var chunk in chunkedQuestionOptionIds)
            {
                var pageParameters = new PageParametersModel()
                {
                    ContinuationToken = null
                };

                while (true)
                {
                    // Each page request carries the current chunk and the shared page parameters,
                    // whose token is moved forward below.
                    var resultQuestionOptions = await this.questionOptionReader.HandleAsync(new QuestionOption.Queries.QuestionOptionGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = pageParameters,
                    }, cancellationToken).ConfigureAwait(false);

                    if (resultQuestionOptions.Items != null && resultQuestionOptions.Items.Any())
                    {
                        questionOptions.AddRange(resultQuestionOptions.Items);
                    }

                    if (resultQuestionOptions.ContinuationToken == null)
                    {
                        break;
                    }

                    pageParameters.ContinuationToken = resultQuestionOptions.ContinuationToken;
                }
            }

            // Returns null rather than an empty list when nothing matched.
            if (questionOptions == null || !questionOptions.Any())
            {
                return null;
            }

            return questionOptions;
        }
        
        /// <summary>
        /// Gets a full set of all values from the query (for a provided ArticleQuestionResultGetAllQuery query)
        /// </summary>
        /// <param name="query">The <see cref="ArticleQuestionResultGetAllQuery"/>.</param>
        /// <param name="cancellationToken">The optional <see cref="CancellationToken"/>.</param>
        /// <returns>A <see cref="Task"/> with return type <see cref="IEnumerable{T}"/> of <see cref="ArticleQuestionResultModel"/>.</returns>
        private async Task<IEnumerable<ArticleQuestionResultModel>> GetAllAsync(ArticleQuestionResultGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Gathers every record from every chunk and page into one list, in the order the
            // reader returns them, with no sorting or removal of repeats.
            var resultItems = new List<ArticleQuestionResultModel>();

            // A single null chunk stands for no question-and-result filter, so the chunk count
            // stays 1 unless the filter has to be split.
            var chunkedQuestionIdAndResults = new List<IEnumerable<string>> { null };
            if (query.QuestionIdAndResults != null && query.QuestionIdAndResults.Any())
            {
                // Question-and-result values are split into chunks of up to 100 per request.
                chunkedQuestionIdAndResults = Chunker.ChunkBy(query.QuestionIdAndResults, 100).ToList();
            }

            // A single null chunk stands for no article filter, in the same way as for
            // question-and-result values.
            var withheldItemIdChunks = new List<IEnumerable<string>> { null };
            if (query.ArticleIds != null && query.ArticleIds.Any())
            {
                withheldItemIdChunks = Chunker.ChunkBy(query.ArticleIds, 100).ToList();
            }

            // Set on the caller's query object. That object is then reused for every request, with
            // its filters and PageParameters overwritten, so afterwards it holds the last chunk
            // and token used.
            query.Paged = true;

            // When both filters are split, every question chunk is paired with every article
            // chunk. For example, 150 question-and-result values and 250 article ids give 2 × 3 =
            // 6 chunk pairs, each paged to its end.
            if (chunkedQuestionIdAndResults.Count() > 1 && withheldItemIdChunks.Count() > 1)
            {
                foreach (var questionIdAndResultChunk in chunkedQuestionIdAndResults)
                {
                    query.QuestionIdAndResults = questionIdAndResultChunk;

                    foreach (var articleIdChunk in withheldItemIdChunks)
                    {
                        query.ArticleIds = articleIdChunk;

                        var pageParameters = new PageParametersModel()
                        {
                            ContinuationToken = null
                        };

                        while (true)
                        {
                            // Each request gets a new PageParametersModel capped at 1000 items
                            // that carries only the current token, so any PageParameters from the
                            // caller are dropped.
                            query.PageParameters = new PageParametersModel { ContinuationToken = pageParameters.ContinuationToken, MaxItemCount = 1000 };

                            var results = await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                            if (results.Items != null && results.Items.Any())
                            {
                                resultItems.AddRange(results.Items);
                            }

                            // A null token means this chunk pair has no more pages.
                            if (results.ContinuationToken == null)
                            {
                                break;
                            }

                            pageParameters.ContinuationToken = results.ContinuationToken;
                        }
                    }
                }
            }
            else if (chunkedQuestionIdAndResults.Count() > 1)
            {
                // Only the question-and-result values are split here. ArticleIds stays as given,
                // at most one chunk, and is applied to every request.
                foreach (var chunk in chunkedQuestionIdAndResults)
                {
                    query.QuestionIdAndResults = chunk;

                    var pageParameters = new PageParametersModel()
                    {
                        ContinuationToken = null
                    };

                    while (true)
                    {
                        query.PageParameters = new PageParametersModel { ContinuationToken = pageParameters.ContinuationToken, MaxItemCount = 1000 };

                        var results = await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                        if (results.Items != null && results.Items.Any())
                        {
                            resultItems.AddRange(results.Items);
                        }

                        if (results.ContinuationToken == null)
                        {
                            break;
                        }

                        pageParameters.ContinuationToken = results.ContinuationToken;
                    }
                }
            }
            else if (withheldItemIdChunks.Count() > 1)
            {
                // Only the article ids are split here. QuestionIdAndResults stays as given on each
                // request.
                foreach (var articleIdChunk in withheldItemIdChunks)
                {
                    query.ArticleIds = articleIdChunk;

                    var pageParameters = new PageParametersModel()
                    {
                        ContinuationToken = null
                    };

                    while (true)
                    {
                        query.PageParameters = new PageParametersModel { ContinuationToken = pageParameters.ContinuationToken, MaxItemCount = 1000 };

                        var results = await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                        if (results.Items != null && results.Items.Any())
                        {
                            resultItems.AddRange(results.Items);
                        }

                        if (results.ContinuationToken == null)
                        {
                            break;
                        }

                        pageParameters.ContinuationToken = results.ContinuationToken;
                    }
                }
            }
            else
            {
                // When neither filter is split, the query runs with its own filters, including any
                // QuestionId, Result or ArticleId the callers above set, and is paged until the
                // token is null.
                var pageParameters = new PageParametersModel()
                {
                    ContinuationToken = null
                };

                while (true)
                {
                    query.PageParameters = new PageParametersModel { ContinuationToken = pageParameters.ContinuationToken, MaxItemCount = 1000 };

                    var results = await this.articleQuestionResultReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (results.Items != null && results.Items.Any())
                    {
                        resultItems.AddRange(results.Items);
                    }

                    if (results.ContinuationToken == null)
                    {
                        break;
                    }

                    pageParameters.ContinuationToken = results.ContinuationToken;
                }
            }

            // Returns the list even when it is empty, so the result is never null.
            return resultItems;
        }
    }
}
