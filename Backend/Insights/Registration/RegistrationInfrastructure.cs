/*
 * Serves registration queries and storage over the shared InsightsStore and puts registration
 * processing commands on the host's command queue. The reader's list query adds conditions on
 * account info and process info to what InsightsReading.Find applies. Each condition is skipped
 * when null: UserId must match exactly, Email ignores case, and HasAccountId looks at
 * ProcessInfo.AccountId, not at AccountInfo. The enqueuer hands each run-process command straight
 * to CommandQueue.EnqueueAsync.
 */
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

    /// <summary>
    /// The lookup runs before Task.FromResult, so its exceptions are thrown from this call
    /// directly.
    /// </summary>
    public Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<RegistrationModel>(store, query));

    /// <summary>By the convention, and by the fields that lie in the account info and process info.</summary>
    public Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<RegistrationModel>(store, query, all => all.Where(r =>
            (query.UserId == null || r.AccountInfo?.UserId == query.UserId)
            && (query.Email == null || string.Equals(r.AccountInfo?.ContactInfo?.Email, query.Email, StringComparison.OrdinalIgnoreCase))
            && (query.ProcessInfoStatus == null || r.ProcessInfo?.Status == query.ProcessInfoStatus)
            && (query.HasAccountInfo == null || (r.AccountInfo != null) == query.HasAccountInfo)
            && (query.HasAccountId == null || (r.ProcessInfo?.AccountId != null) == query.HasAccountId))));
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

    /// <summary>
    /// No work is added around the queue call; its task is returned without being awaited here.
    /// </summary>
    public Task EnqueueAsync(RegistrationCommand<RegistrationRunProcessRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}
