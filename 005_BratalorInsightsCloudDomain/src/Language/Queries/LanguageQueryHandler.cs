/*
 * Answers the three Language queries by handing each one to the injected language reader, which
 * does the actual reading. Only the by-id query is checked first: its Id goes through
 * RequiredStringValidator before any read.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Language.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Language.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Language.Queries
{
    /// <summary>
    /// Provides the query handlers for Language: the languages texts are translated into.
    /// </summary>
    public class LanguageQueryHandler : ILanguageQueryHandler
    {
        private readonly ILanguageReader languageReader;

        public LanguageQueryHandler(ILanguageReader languageReader)
        {
            this.languageReader = languageReader;
        }

        public async Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Validation runs before the reader call, so an Id the validator rejects causes no
            // read at all.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // No filtering happens here; the query, with its Published value, goes to the reader
            // unchanged.
            return await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default)
        {
            return await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
