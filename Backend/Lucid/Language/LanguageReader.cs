/*
 * Answers language queries from the "Lucid:Languages" configuration section instead of a store.
 * Every handler goes through All, which binds the section again on each call. No paging is applied
 * to any result.
 */
using Bratalor.Lucid.Cloud.Domain.Language.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Language.Models;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Lucid.Language;

public class LanguageReader : ILanguageReader
{
    private readonly IConfiguration configuration;

    public LanguageReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Matches Id exactly with ==, so when several entries share an id the first listed wins. If
    /// nothing matches, it throws ObjectNotFoundException rather than returning null.
    /// </summary>
    public Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(All().FirstOrDefault(l => l.Id == query.Id) ?? throw new ObjectNotFoundException($"Languages/{query.Id} was not found."));

    public Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LanguageModel>>(All());

    public Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<string>>(All().Select(l => l.Id).ToList());

    /// <summary>
    /// An absent section binds to null and becomes an empty list, so the list handlers return
    /// nothing and every lookup by id throws.
    /// </summary>
    private List<LanguageModel> All() => configuration.GetSection("Lucid:Languages").Get<List<LanguageModel>>() ?? new();
}
