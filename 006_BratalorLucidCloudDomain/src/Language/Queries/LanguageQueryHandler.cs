/*
 * Passes language queries straight to the language reader, adding only a required-string check on
 * the id for single lookups.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Language.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Language.Models;

namespace Bratalor.Lucid.Cloud.Domain.Language.Queries;

/// <summary>
/// Reads the languages texts are translated into.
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
        // Only the by-id query is checked; the two list queries carry no fields to check.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns whatever sequence the reader gives, with no filtering here, so unpublished languages
    /// are included unless the reader leaves them out.
    /// </summary>
    public async Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default) =>
        await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

    public async Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default) =>
        await languageReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
}
