using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Invitation;

public class InvitationReader : IInvitationReader
{
    private readonly InsightsStore store;

    public InvitationReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs synchronously inside Task.FromResult, so its exceptions reach the caller
    /// directly.
    /// </summary>
    public Task<InvitationModel> HandleAsync(InvitationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<InvitationModel>(store, query));

    /// <summary>By the convention, and by the client's id and the prospect's email.</summary>
    public Task<PagedResult<InvitationModel>> HandleAsync(InvitationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<InvitationModel>(store, query, all => all.Where(i =>
            (query.ClientId == null || i.Client?.Id == query.ClientId)
            && (query.ProspectiveClientEmail == null || string.Equals(i.Client?.Prospect?.Email, query.ProspectiveClientEmail, StringComparison.OrdinalIgnoreCase)))));
}

public class InvitationRepository : AggregateRepository<InvitationIdentifier, InvitationAggregate, InvitationModel>, IInvitationRepository
{
    public InvitationRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Only commands carrying InvitationRunProcessRequest can be queued through this class.
/// </summary>
public class InvitationCommandEnqueuer : IInvitationCommandEnqueuer
{
    private readonly CommandQueue queue;

    public InvitationCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    /// <summary>
    /// The queue's own task is returned, so awaiting it waits for the enqueue to finish.
    /// </summary>
    public Task EnqueueAsync(InvitationCommand<InvitationRunProcessRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}
