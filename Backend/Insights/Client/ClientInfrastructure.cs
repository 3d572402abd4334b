using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Client;

public class ClientIdGenerator : IClientIdGenerator
{
    private readonly IdSequence ids;

    public ClientIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/Clients");
}

public class ClientReader : IClientReader
{
    private readonly InsightsStore store;

    public ClientReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientModel>(store, query));

    public Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ClientModel>(store, query));

    public Task<CountResultModel> HandleAsync(ClientGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new CountResultModel { Count = InsightsReading.Find<ClientModel>(store, query.Query ?? new ClientGetAllQuery(), all => all).Count });
}

public class ClientRepository : AggregateRepository<ClientIdentifier, ClientAggregate, ClientModel, IClientRequest>, IClientRepository
{
    public ClientRepository(InsightsStore store)
        : base(store)
    {
    }
}
