/*
 * Serves question option group reads in the same shape as the question option queries but without
 * translation: by-id and paged listing pass straight through to the group reader, an unpaged
 * listing collects every page of every id chunk into one result with no continuation token, and
 * event queries go to the aggregate event reader, with the detailed variant adding account and
 * administrator details to that event page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
    /// <summary>
    /// Handler for QuestionOptionGroup queries
    /// </summary>
    public class QuestionOptionGroupQueryHandler : IQuestionOptionGroupQueryHandler
    {
        /// <summary>
        /// This and the administrator reader are used only to add details to event pages.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        /// <summary>
        /// Source of group models for every query here, including the by-id load used for events.
        /// </summary>
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;
        private readonly IAggregateEventReader aggregateEventReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionGroupQueryHandler"/> class.
        /// </summary>
        /// <param name="questionOptionGroupReader">The QuestionOptionGroup reader.</param>
        /// <param name="aggregateEventReader">The aggregate event.</param>
        /// <param name="accountReader">The account reader.</param>
        /// <param name="administratorReader">The administratorReader reader.</param>
        public QuestionOptionGroupQueryHandler(IQuestionOptionGroupReader questionOptionGroupReader, IAggregateEventReader aggregateEventReader, IAccountReader accountReader, IAdministratorReader administratorReader)
        {
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.questionOptionGroupReader = questionOptionGroupReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        /// <summary>
        /// Get QuestionOptionGroup by id
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns whatever the reader returns, null included, with no further processing.
            return await this.questionOptionGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Get all QuestionOptionGroups
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<QuestionOptionGroupModel>> HandleAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Paged queries return one reader page, continuation token included, unchanged.
            if (query.Paged)
            {
                return await this.questionOptionGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }

            var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // Items fall back to an empty list, so an unpaged result always holds a list and never
            // a continuation token.
            return new PagedResult<QuestionOptionGroupModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<QuestionOptionGroupModel>()
            };
        }

        /// <summary>
        /// Returns a flat list of all groups matching the filters across every chunk and page; an
        /// empty list when nothing matches.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionGroupModel>> GetAllAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var entries = new List<QuestionOptionGroupModel>();
            // Over 200 ids are de-duplicated and split into chunks of 200, for example 450 ids
            // give 200, 200 and 50. Otherwise one chunk holds the ids, or null when no ids are set, meaning no id filter.
            var idChunks = query.Ids != null && query.Ids.Count() > 200 ? Chunker.ChunkBy(query.Ids.Distinct(), 200) : new List<List<string>> { query.Ids?.Distinct().ToList() };
            // Ids are de-duplicated at every size here, so each id is requested at most once; each
            // chunk is read to its last page before the next starts, so items arrive in chunk
            // order and then page order.
            foreach (var chunk in idChunks)
            {
                // Each chunk starts again from its first page.
                var continuationToken = (string)null;
                while (true)
                {
                    // Copies the Archived and Name filters and forces Paged to true so the reader
                    // returns one page per call; only the continuation token is set in the page
                    // parameters.
                    var result = await this.questionOptionGroupReader.HandleAsync(new QuestionOptionGroupGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, Ids = chunk, Archived = query.Archived, Name = query.Name, Paged = true }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                    if (result.Items != null && result.Items.Any())
                    {
                        entries.AddRange(result.Items);
                    }

                    // A null token marks the last page of this chunk; otherwise the next request
                    // continues from the token just returned.
                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }
            }

            return entries;
        }

        /// <summary>
        /// Get QuestionOptionGroups events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGroupGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The by-id load is passed as a delegate rather than awaited here, so the event reader
            // decides when to call it; the query, its order flag and its page parameters go
            // through unchanged.
            return await this.aggregateEventReader.GetAllAsync(
                () => this.questionOptionGroupReader.HandleAsync(
                    new QuestionOptionGroupGetByIdQuery
                    {
                        Id = query.Id
                    },
                    cancellationToken),
                    query,
                    query.OrderReversed,
                    query.PageParameters,
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Get QuestionOptionGroups events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGroupGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reuses the plain events handler, so details are added to exactly the page it
            // returns.
            var events = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // The account reader receives the administrator reader as well as the events, and its
            // result is returned as is.
            return await this.accountReader.GetAllWithDetailsAsync(this.administratorReader, events, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
