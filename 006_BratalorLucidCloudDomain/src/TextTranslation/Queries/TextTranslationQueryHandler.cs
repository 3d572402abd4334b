/*
 * Answers text translation queries by delegating to the translation reader, the event reader and
 * the account and administrator readers. Get-by-id and paged lists go straight to the reader.
 * Unpaged lists are built by GetAllAsync, which keeps requesting pages until the reader returns a
 * null continuation token, and when Ids are given it first splits them into groups. Event queries
 * give the event reader a callback that loads the current translation, and the details variant
 * runs the events query and then enriches that page with account and administrator data.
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
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries
{
    public class TextTranslationQueryHandler : ITextTranslationQueryHandler
    {
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly ITextTranslationReader textTranslationReader;
        private readonly IAggregateEventReader aggregateEventReader;

        public TextTranslationQueryHandler(
            ITextTranslationReader textTranslationReader, 
            IAggregateEventReader aggregateEventReader,
            IAccountReader accountReader,
            IAdministratorReader administratorReader)
        {
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.textTranslationReader = textTranslationReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        public async Task<TextTranslationModel> HandleAsync(TextTranslationGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            return await textTranslationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<TextTranslationModel>> HandleAsync(TextTranslationGetAllQuery query,
            CancellationToken cancellationToken = default) 
        {
            // Paged queries, including their PageParameters, reach the reader unchanged and return
            // a single page.
            if (query.Paged)
            {
                return await textTranslationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var all = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // The continuation token is null because the whole set is returned in one result.
            return new PagedResult<TextTranslationModel> {ContinuationToken = null, Items = all ?? new List<TextTranslationModel>()};
        }

        /// <summary>
        /// Collects every page into memory. PageParameters from the caller are not passed to the
        /// inner queries, so every page starts from the first token.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetAllAsync(TextTranslationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var all = new List<TextTranslationModel>();

            // A null or empty Ids list means no id filter, so a single paging loop runs over the
            // whole language.
            if (query.Ids == null || !query.Ids.Any())
            {
                string continuationToken = null;

                while (true)
                {
                    // Each page request copies only Language and IsMachineTranslation. Its Paged
                    // flag stays at the constructor default of true, so the reader pages it.
                    var page = await textTranslationReader.HandleAsync(new TextTranslationGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, Language = query.Language, IsMachineTranslation = query.IsMachineTranslation }, cancellationToken).ConfigureAwait(false);

                    if (page.Items != null && page.Items.Any())
                    {
                        all.AddRange(page.Items);
                    }

                    // The loop stops only on a null token. An empty page with a non-null token
                    // still leads to another request.
                    if (page.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = page.ContinuationToken;
                }
            }
            else
            {
                // Ids are queried in the groups produced by ChunkBy(100). Each group gets its own
                // token loop starting from null, and results are appended in group order.
                var chunks = query.Ids.ChunkBy(100);
                foreach (var chunk in chunks)
                {
                    string continuationToken = null;

                    while (true)
                    {
                        // Same loop as above, with the current group set as the Ids filter.
                        var page = await textTranslationReader.HandleAsync(new TextTranslationGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, Ids = chunk, Language = query.Language, IsMachineTranslation = query.IsMachineTranslation }, cancellationToken).ConfigureAwait(false);

                        if (page.Items != null && page.Items.Any())
                        {
                            all.AddRange(page.Items);
                        }

                        if (page.ContinuationToken == null)
                        {
                            break;
                        }

                        continuationToken = page.ContinuationToken;
                    }
                }
            }

            return all;
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(TextTranslationGetAllEventsQuery query,
            CancellationToken cancellationToken = default)
        {
            // The lambda is handed over, not invoked here, so the event reader decides when, or
            // whether, the current translation is loaded. The lambda captures query and
            // cancellationToken.
            return await aggregateEventReader.GetAllAsync(() => textTranslationReader.HandleAsync(new TextTranslationGetByIdQuery {Language = query.Language, Id = query.Id}, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(TextTranslationGetAllEventsWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            // Calls the events overload above, so paging and ordering come from the inner query. A
            // null Query fails there when query.OrderReversed is read.
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
        }
    }
}
