/*
 * Reads and stores text templates in the shared InsightsStore. The reader answers by-id,
 * by-id-and-version and paged list queries by calling QueryFilter.GetById, Versions.Get and
 * InsightsReading.Find synchronously, wrapping each result in a completed task, and it applies no
 * filtering of its own. The repository adds nothing to VersionedRepository, so writes and version
 * keeping follow that base class, keyed by TextTemplateIdentifier.
 */
using Backend.Host;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTemplate;

public class TextTemplateReader : ITextTemplateReader
{
    private readonly InsightsStore store;

    public TextTemplateReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<TextTemplateModel>(store, query));

    /// <summary>
    /// Templates use a VersionedRepository, so besides the by-id lookup this reader can also answer
    /// a query for one given version.
    /// </summary>
    public Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<TextTemplateModel>(store, query));

    public Task<PagedResult<TextTemplateModel>> HandleAsync(TextTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<TextTemplateModel>(store, query));
}

public class TextTemplateRepository : VersionedRepository<TextTemplateIdentifier, TextTemplateAggregate, TextTemplateModel>, ITextTemplateRepository
{
    public TextTemplateRepository(InsightsStore store)
        : base(store)
    {
    }
}
