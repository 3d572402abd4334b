/*
 * Answers the three language queries from a list bound from configuration when the reader is
 * built, so changes to the setting after that are not seen. A missing section gives an empty list,
 * not null.
 */
using Bratalor.Insights.Cloud.Domain.Language.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Language.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Insights.Language;

/// <summary>The languages of the setting Insights:Languages (Id, Name, Published).</summary>
public class LanguageReader : ILanguageReader
{
    private readonly List<LanguageModel> languages;

    public LanguageReader(IConfiguration configuration)
    {
        languages = configuration.GetSection("Insights:Languages").Get<List<LanguageModel>>() ?? new List<LanguageModel>();
    }

    /// <summary>
    /// Ids match ignoring case, and the first match wins if two entries share an id. With no match,
    /// ObjectNotFoundException is thrown while building the argument, so the call throws instead of
    /// returning a faulted task.
    /// </summary>
    public Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(languages.FirstOrDefault(l => string.Equals(l.Id, query.Id, StringComparison.OrdinalIgnoreCase))
            ?? throw new ObjectNotFoundException($"Language {query.Id} was not found."));

    /// <summary>
    /// A null Published returns every language, while true or false returns only the languages with
    /// that flag.
    /// </summary>
    public Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LanguageModel>>(languages.Where(l => query.Published == null || l.Published == query.Published).ToList());

    /// <summary>
    /// Returns the ids of all languages, published or not.
    /// </summary>
    public Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<string>>(languages.Select(l => l.Id).ToList());
}
