using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.Migration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Migration.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Migration;

public class MigrationReader : IMigrationReader
{
    private readonly InsightsStore store;
    private readonly IdSequence ids;

    public MigrationReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<MigrationModel> HandleAsync(MigrationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<MigrationModel>(store, query));

    public Task<PagedResult<MigrationModel>> HandleAsync(MigrationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Find<MigrationModel>(store, query));

    public Task<string> HandleAsync(MigrationGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync("Migrations");

    public Task<MigrationModel> HandleAsync(MigrationGetLastQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult((store.Collection("Migrations").LastOrDefault() ?? throw new ObjectNotFoundException("No migration yet.")).ToModel<MigrationModel>());
}

public class MigrationRepository : AggregateRepository<MigrationIdentifier, MigrationAggregate, MigrationModel>, IMigrationRepository
{
    public MigrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class MigrationCommandEnqueuer : IMigrationCommandEnqueuer
{
    private readonly CommandQueue queue;

    public MigrationCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}
