/*
 * Answers service queries from LucidStore: by id through QueryFilter.GetById, and as a page
 * through LucidQuery.Find. Both run synchronously and return an already completed Task.
 */
using Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Service;

public class ServiceReader : IServiceReader
{
    private readonly LucidStore store;

    public ServiceReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<ServiceModel> HandleAsync(ServiceGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ServiceModel>(store, query));

    /// <summary>
    /// No filter or sort argument is passed, so the query alone decides what the page holds.
    /// </summary>
    public Task<PagedResult<ServiceModel>> HandleAsync(ServiceGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ServiceModel>(store, query));
}
