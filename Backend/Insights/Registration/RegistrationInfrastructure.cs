using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Registration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Registration.Commands;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Registration.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Registration;

public class RegistrationReader : IRegistrationReader
{
    private readonly InsightsStore store;

    public RegistrationReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<RegistrationModel>(store, query));

    public Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<RegistrationModel>(store, query));
}

public class RegistrationRepository : AggregateRepository<RegistrationIdentifier, RegistrationAggregate, RegistrationModel, IRegistrationRequest>, IRegistrationRepository
{
    public RegistrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class RegistrationCommandEnqueuer : IRegistrationCommandEnqueuer
{
    private readonly CommandQueue queue;

    public RegistrationCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(RegistrationCommand<RegistrationRunProcessRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}
