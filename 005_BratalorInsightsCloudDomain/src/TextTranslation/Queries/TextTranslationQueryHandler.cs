/*
 * Answers read queries for text translations by passing them to an ITextTranslationReader, with
 * extra logic for unpaged lists and event history. A paged get-all goes straight to the reader. An
 * unpaged one is served by GetAllAsync, which keeps requesting pages until the reader returns no
 * continuation token and joins every page into one result. Event queries give the aggregate event
 * reader a loader for the translation, and the details variant runs that event query first, then
 * hands the page to the account reader to add account and administrator details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationQueryHandler : ITextTranslationQueryHandler
    {
        /// <summary>
        /// Used only by the events-with-details overload, which also passes administratorReader
        /// along to it.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly ITextTranslationReader textTranslationReader;
        private readonly IAggregateEventReader aggregateEventReader;

        public TextTranslationQueryHandler(ITextTranslationReader textTranslationReader,
            IAggregateEventReader aggregateEventReader, IAccountReader accountReader, IAdministratorReader administratorReader)
        {
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.textTranslationReader = textTranslationReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        /// <summary>
        /// Passes the query through unchanged, so any null or not-found result is whatever the
        /// reader returns.
        /// </summary>
        public async Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await textTranslationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // With paging, the caller gets one page and its continuation token from the reader.
            // Without it, every page is fetched and the result carries a null token, so there is
            // nothing more to read.
            if (query.Paged)
            {
                return await textTranslationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<TextTranslationModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<TextTranslationModel>()
            };
        }

        /// <summary>
        /// Collects every matching translation into one list by reading page after page. Each
        /// request is a new query that copies only Language and IsMachineTranslation, plus Ids per
        /// chunk, so other fields of the incoming query do not reach the reader. An empty match
        /// yields an empty list, not null.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetAllAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {

            var models = new List<TextTranslationModel>();
            // A null or empty Ids list means no id filter, so all translations for the language
            // and flag are paged through in a single loop.
            if (query.Ids == null || !query.Ids.Any())
            {
                string continuationToken = null;
                while (true)
                {
                    var pagedResult = await textTranslationReader.HandleAsync(new TextTranslationGetAllQuery
                    {
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        },
                        Language = query.Language,
                        IsMachineTranslation = query.IsMachineTranslation
                    }, cancellationToken).ConfigureAwait(false);

                    // Pages with null or no items are skipped rather than failing, and the loop
                    // still follows their continuation token.
                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        models.AddRange(pagedResult.Items);
                    }
                    // A null token marks the last page and is the only exit from this loop.
                    if (pagedResult.ContinuationToken == null)
                    {
                        break;
                    }
                    continuationToken = pagedResult.ContinuationToken;
                }
            }
            else
            {
                // Each chunk from ChunkBy(100) is sent as the Ids filter and paged to the end
                // before the next starts, so results come back grouped in chunk order.
                var chunks = query.Ids.ChunkBy(100);
                foreach (var chunk in chunks)
                {
                    string continuationToken = null;
                    while (true)
                    {
                        var pagedResult = await textTranslationReader.HandleAsync(new TextTranslationGetAllQuery
                        {
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken
                            },
                            Ids = chunk,
                            Language = query.Language,
                            IsMachineTranslation = query.IsMachineTranslation
                        }, cancellationToken).ConfigureAwait(false);

                        if (pagedResult.Items != null && pagedResult.Items.Any())
                        {
                            models.AddRange(pagedResult.Items);
                        }
                        if (pagedResult.ContinuationToken == null)
                        {
                            break;
                        }
                        continuationToken = pagedResult.ContinuationToken;
                    }
                }
            }

            return models;
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(TextTranslationGetAllEventsQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The event reader receives a delegate that loads the translation by Id and Language,
            // along with the query, the ordering flag and the paging parameters. The cancellation
            // token is captured in the delegate too.
            return
                await
                    aggregateEventReader.GetAllAsync(
                        () =>
                            textTranslationReader.HandleAsync(
                                new TextTranslationGetByIdQuery { Language = query.Language, Id = query.Id },
                                cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken)
                        .ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
            TextTranslationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Events are fetched through the events overload with the wrapped query, so paging and
            // ordering come from query.Query. The resulting page is then enriched with account and
            // administrator details.
            var pagedResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await accountReader.GetAllWithDetailsAsync(administratorReader, pagedResult, cancellationToken).ConfigureAwait(false);
        }
    }
}
